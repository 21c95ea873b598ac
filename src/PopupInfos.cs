/*
 * A serializable record for a popup, holding its id, a descriptive flag, a title and arrays of
 * description and skill strings.
 */
using System;

[System.Serializable]
public class PopupInfos{

	public string Id;
	
	public bool IsDescriptive;

	public string Title;
	public string[] Description;

	public string[] Skills;

	public PopupInfos(string id , bool isDescriptive, string title, string[] desc,string[] skills){
		this.Id = id;
		this.IsDescriptive = isDescriptive;
		this.Title = title;
		this.Description = desc;
		this.Skills = skills;
	}
	
}

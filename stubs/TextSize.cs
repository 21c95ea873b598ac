// Stand-in for the community script TextSize: wraps a TextMesh's text into lines no wider than a
// width. There are no font metrics: every character is 0.1 world units wide.
using System.Collections.Generic;
using UnityEngine;

public class TextSize
{
	const float charWidth = 0.1f;
	TextMesh textMesh;

	public TextSize(TextMesh tm)
	{
		textMesh = tm;
	}

	public void FitToWidth(float wantedWidth)
	{
		int max = Mathf.Max(1, Mathf.FloorToInt(wantedWidth / charWidth));
		var lines = new List<string>();
		foreach (string paragraph in textMesh.text.Split('\n'))
		{
			string line = "";
			foreach (string word in paragraph.Split(' '))
			{
				if (line.Length > 0 && line.Length + 1 + word.Length > max)
				{
					lines.Add(line);
					line = word;
				}
				else
					line = line.Length > 0 ? line + " " + word : word;
			}
			lines.Add(line);
		}
		textMesh.text = string.Join("\n", lines);
	}
}

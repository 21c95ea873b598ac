/*
 * Builds the dungeon progress bar at Start: an empty gauge, a boss icon shown only if the dungeon
 * has a boss, and one numbered ticket per chapter boundary; UpdateProgressBar then stretches the
 * gauge horizontally.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {

  // Use this for initialization
  void Start()
  {
    transform.FindChild("ProgressJauge").transform.localScale = new Vector3(0, 1, 1);

    DungeonInfos infos = FindObjectOfType<DungeonInfos>();
    transform.FindChild("BossIcon").renderer.enabled = infos.IsThereABoss;

    // on crée les tickets de progress
    for (int i = 1; i < infos.GetChaptersCount();i++)
    {
      GameObject g = (GameObject)Instantiate(Resources.Load("ProgressTicket"));
      g.transform.parent = transform;
      // Tickets split 2.5 units evenly; with 4 chapters, i = 1..3 gives x = 0.605, 1.23 and 1.855.
      g.transform.localPosition = new Vector3(-0.02f + i * 2.5f / infos.GetChaptersCount(), 0.19f, 0);

      g.transform.FindChild("ChapterNumber").GetComponent<TextMesh>().text = i.ToString();
    }
	}
	
	// Update is called once per frame
	void Update () {

	}

  public void UpdateProgressBar(float pCoeff)
  {
    transform.FindChild("ProgressJauge").transform.localScale = new Vector3(pCoeff, 1, 1);
  }

}

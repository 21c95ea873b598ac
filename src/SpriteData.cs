using UnityEngine;

// used by spriteCollection and SpriteManager to link clips of animation to sprites

[System.Serializable]
public class SpriteInfos
{
  public string    Id;
  public Sprite    Picture;
}

/// <summary>
/// Lookup table from string ids to sprites, filled in the editor.
/// </summary>
public class SpriteData : MonoBehaviour {

  public SpriteInfos[]  SpriteDatabase;

  /// <summary>
  /// Linear search that returns the first match, or null when the id is not found.
  /// </summary>
  public Sprite GetSprite(string id)
  {
    foreach (SpriteInfos info in SpriteDatabase)
    {
      if (info.Id == id)
        return info.Picture;
    }
    return null;
  }
}

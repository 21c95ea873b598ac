/*
 * Floating text that Init attaches to a parent at a fixed local offset; it then fades out and
 * destroys itself after two seconds.
 */
using UnityEngine;

public class FX_FloatingText : MonoBehaviour
{
  private Color _color;
  private float _lifetime = 2;

  // Use this for initialization
  void Start()
  {
  }

  public void Init(string text, Color32 col, Transform par)
  {
    GetComponent<LocText>().UpdateText(text);
    GetComponent<TextMesh>().color = col;
    transform.parent = par;
    transform.localPosition = new Vector3(0.35f, -0.32f, 0);
    _color = col;
  }

  // Update is called once per frame
  void Update()
  {
    _lifetime -= Time.deltaTime;
    if (_lifetime <= 0)
    {
      Destroy(gameObject);
    }

    // Lerp clamps its factor to 0..1, so with _lifetime starting at 2 the text keeps full colour
    // for the first second, then fades to transparent over the last.
    GetComponent<TextMesh>().color = Color.Lerp(new Color(_color.r, _color.g, _color.b, 0), _color, _lifetime);
  }

}

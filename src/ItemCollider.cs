using UnityEngine;

public class ItemCollider : MonoBehaviour {


    #region variables

    /// <summary>
    /// Index into GameController._inventory, also passed as the selection id.
    /// </summary>
    public int ItemId;

    private bool _animated;
    private float _posY;

    #endregion

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (_animated)
        {
            // Sinks 0.05 units per frame, so the drop speed depends on frame rate and ignores
            // Time.timeScale.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 0.05f, transform.localPosition.z);
            // Clamps to the rest height so an overshoot never leaves the item below its slot.
            if (transform.localPosition.y <= _posY)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, _posY, transform.localPosition.z);
                _animated = false;
            }
        }
	}

    /// <summary>
    /// Lifts the item 0.4 above its rest height and lets Update drop it back.
    /// </summary>
    public void Animate()
    {
        // The rest height is captured on the first call only; a slot whose real rest height is 0
        // is re-captured on every call made while it rests.
        if (_posY == 0 && !_animated)
            _posY = transform.localPosition.y;
        
        transform.localPosition = new Vector3(transform.localPosition.x, _posY + 0.4f, transform.localPosition.z);
        _animated = true;
    }

    #region mouse interactions

    void OnMouseDown()
    {
        // Every mouse handler does nothing while the game is paused at timeScale 0.
        if (Time.timeScale == 0) return;

        // Item selection
        if (!transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled) return;
        FindObjectOfType<GameController>().DetectItemSelection(ItemId);
    }

    void OnMouseUp()
    {
        if (Time.timeScale == 0) return;

        if (!transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled) return;

        // Item drop on hero icon
        FindObjectOfType<GameController>().DetectItemDropOnCharacter();
        // Item drop on stuff
        FindObjectOfType<GameController>().DetectItemDropToStuff();
        // Item drop inside inventory, to move within
        FindObjectOfType<GameController>().DetectItemSwitchInInventory();
        // Item drop on pet
        FindObjectOfType<GameController>().DetectDropItemOnPet();
        // Runs after every drop check, so it runs whether or not a drop above applied.
        FindObjectOfType<GameController>().DetectItemReinit();
    }

    void OnMouseEnter()
    {
        if (Time.timeScale == 0) return;
        FindObjectOfType<GameController>().DetectMouseOverItem(ItemId);
    }

    void OnMouseExit()
    {
        if (Time.timeScale == 0) return;
        FindObjectOfType<GameController>().DetectMouseOverItem(-1);
        FindObjectOfType<PopupManager>().HideInfos();
    }

    void OnMouseOver()
    {
        if (Time.timeScale == 0) return;
        // Empty slots past the end of the inventory show no popup.
        if (FindObjectOfType<GameController>()._inventory.Count > ItemId)
            FindObjectOfType<PopupManager>().DisplayInfos(FindObjectOfType<GameController>()._inventory[ItemId].Id, 0);
    }

    #endregion
}

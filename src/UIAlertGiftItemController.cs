/*
 * Shows one gift as a count, a title and a sprite. SetData stores the gift and Start displays it,
 * so the gift must be set before the first frame. The title and sprite depend on the gift's item
 * type. Currencies use fixed sprites and localized names, while characters and start-game items
 * use the item's name and a sprite name built from the item ID.
 */
using UnityEngine;

public class UIAlertGiftItemController : MonoBehaviour {

    public UILabel      labelTitle;
    public UILabel      labelCount;

    public UISprite     sprite;

    private Gift        _gift;

    void Start() {
        if (_gift != null) {
            DisplayData();
        }
    }

    public void SetData(Gift gift) {
        _gift              = gift;
    }

    private void DisplayData() {
        int count          = _gift.Count();
        labelCount.text    = count.ToString();

        int id             = _gift.id;
        string title       = string.Empty;
        string spriteName  = string.Empty;
        ItemType type      = ItemManager.Instance.GetGiftType(_gift);
        if (type == ItemType.RMB) {
            title          = StringManager.Instance.stringMapper.money;
            spriteName     = "zjm_yijihuobi";
        } else if (type == ItemType.E_COIN) {
            title          = StringManager.Instance.stringMapper.ecoin;
            spriteName     = "zjm_erjihuobi";
        } else if (type == ItemType.MALE || type == ItemType.FEMALE || type == ItemType.CHARACTER) {
            // The item for this ID is cast to ItemNormal to read its name.
            title          = ((ItemNormal)ItemManager.Instance.GetItemById(id)).name;
            spriteName     = "Skin_" + id;
        } else if (type == ItemType.START_GAME) {
            title          = ((ItemNormal)ItemManager.Instance.GetItemById(id)).name;
            spriteName     = "daoju_" + id;
        }
        // Types outside these cases leave both the title and the sprite empty.
        labelTitle.text    = title;
        sprite.spriteName  = spriteName;
        // Resizes the sprite to the native size of the chosen image.
        sprite.MakePixelPerfect();

    }
}

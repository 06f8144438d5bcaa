/*
 * Keeps an inventory bar in which each GAME_ITEMS value has at most one Image icon under the
 * ItemsPanel UI object. The dictionary maps items to icons, and the panel's child order is the
 * display order that GetAllItems reports. AddItem creates an icon and appends it, RemoveItem
 * destroys it, MoveItemToEnd reorders it, and ClearItems empties both the panel and the
 * dictionary. The panel is located lazily by the first AddItem, so MoveItemToEnd before any
 * AddItem throws NullReferenceException.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemsManager : Singleton<ItemsManager> {
    public enum GAME_ITEMS {
        S2_Cup,

        //scene 3
        S3_Broom, S3_Hammer, S3_Toy,
 
        //scene 5
        S5_Pepper2, S5_EmptyCup, S5_FireCup, S5_Fly, S5_LightBolb, S5_LoveCup, S5_Pepper,

        //scene 6
        S6_Birdhead, S6_Candy, S6_Pen, S6_Worm, S6_Leaf,

        //scene 7
        S7_ToiletPaper, S7_ScrewDriver, S7_Wheel,

        //scene 27
        S27_Coin,

        //scene 28
        S28_Spoon, S28_String,

        //scene 29
        S29_Owl,

        //scene 30
        S30_Remote,

        //scene 31
        S31_Scissors, S31_Coin, S31_Coin2
    }

    #region Internal
    /// <summary>
    /// Holds one entry per item; AddItem rejects duplicates with a warning.
    /// </summary>
    Dictionary<GAME_ITEMS, GameObject> items = new Dictionary<GAME_ITEMS, GameObject>();
    /// <summary>
    /// Cached on the first AddItem. ClearItems and GetAllItems check it for null, but MoveItemToEnd
    /// does not.
    /// </summary>
    GameObject mItemsPanel = null;
    #endregion

    #region Constructors
    /// <summary>
    /// The protected constructor means instances are not created with new outside this class
    /// hierarchy; the singleton base provides access.
    /// </summary>
    protected ItemsManager() {}
    #endregion

    #region Public methods

    // Add new item
	public void AddItem(GAME_ITEMS itemToAdd) {
		GameObject item;
        // A duplicate only logs a warning, so no second icon is created.
        if (items.TryGetValue(itemToAdd, out item)) {
			Debug.LogWarning("The item " + itemToAdd.ToString() + " already in the list");
		}
		else {
            // Create game object and set image
            var itemObj = new GameObject();
            var itemImg = itemObj.AddComponent<Image>();
            string itemPath = string.Empty;
            switch (itemToAdd) {
                case GAME_ITEMS.S2_Cup:
                    itemPath = "Items/s2_Cup";
                    break;
                case GAME_ITEMS.S3_Broom:
                    itemPath = "Items/S3_Broom";
                    break;
                case GAME_ITEMS.S3_Hammer:
                    itemPath = "Items/S3_Hammer";
                    break;
                case GAME_ITEMS.S3_Toy:
                    itemPath = "Items/S3_Toy";
                    break;
                case GAME_ITEMS.S5_Pepper2:
                    itemPath = "Items/S5_Pepper2";
                    break;
                case GAME_ITEMS.S5_EmptyCup:
                    itemPath = "Items/S5_EmptyCup";
                    break;
                case GAME_ITEMS.S5_FireCup:
                    itemPath = "Items/S5_FireCup";
                    break;
                case GAME_ITEMS.S5_Fly:
                    itemPath = "Items/S5_Fly";
                    break;
                case GAME_ITEMS.S5_LightBolb:
                    itemPath = "Items/S5_LightBolb";
                    break;
                case GAME_ITEMS.S5_LoveCup:
                    itemPath = "Items/S5_LoveCup";
                    break;
                case GAME_ITEMS.S5_Pepper:
                    itemPath = "Items/S5_Pepper";
                    break;
                case GAME_ITEMS.S6_Birdhead:
                    itemPath = "Items/S6_Birdhead";
                    break;
                case GAME_ITEMS.S6_Candy:
                    itemPath = "Items/S6_Candy";
                    break;
                case GAME_ITEMS.S6_Pen:
                    itemPath = "Items/S6_Pen";
                    break;
                case GAME_ITEMS.S6_Worm:
                    itemPath = "Items/S6_Worm";
                    break;
                case GAME_ITEMS.S6_Leaf:
                    itemPath = "Items/S6_Leaf";
                    break;
                case GAME_ITEMS.S7_ToiletPaper:
                    itemPath = "Items/S7_ToiletPaper";
                    break;
                case GAME_ITEMS.S7_ScrewDriver:
                    itemPath = "Items/S7_ScrewDriver";
                    break;
                case GAME_ITEMS.S7_Wheel:
                    itemPath = "Items/S7_Wheel";
                    break;
                case GAME_ITEMS.S27_Coin:
                    itemPath = "Items/S27_Coin";
                    break;
                case GAME_ITEMS.S28_String:
                    itemPath = "Items/S28_String";
                    break;
                case GAME_ITEMS.S28_Spoon:
                    itemPath = "Items/S28_Spoon";
                    break;
                case GAME_ITEMS.S29_Owl:
                    itemPath = "Items/S29_Owl";
                    break;
                case GAME_ITEMS.S30_Remote:
                    itemPath = "Items/S30_Remote";
                    break;
                case GAME_ITEMS.S31_Coin:
                    itemPath = "Items/S31_Coin";
                    break;
                case GAME_ITEMS.S31_Coin2:
                    itemPath = "Items/S31_Coin2";
                    break;
                case GAME_ITEMS.S31_Scissors:
                    itemPath = "Items/S31_Scissors";
                    break;
            }
            // Resources.Load returns null when no sprite exists at the path, which leaves the icon
            // blank.
            itemImg.sprite = Resources.Load<Sprite>(itemPath);
			itemImg.preserveAspect = true;
			// The icon is named after the enum value so MoveItemToEnd can find it by name.
			itemObj.name = itemToAdd.ToString();
            if (mItemsPanel == null) {
                mItemsPanel = GameObject.Find("ItemsPanel");
            }
            // Passing false keeps the icon's local layout values instead of its world position. As
            // the newest child, it is appended after the existing icons.
            itemObj.transform.SetParent(mItemsPanel.transform, false);
            items.Add(itemToAdd, itemObj);
			Debug.Log("Item added: " + itemToAdd);
		}
	}

    // change item order to the last
    public void MoveItemToEnd(GAME_ITEMS itemToMove) {
        // Only the first child whose name matches is moved; if no child matches, nothing changes.
        for (int i = 0; i < mItemsPanel.transform.childCount; i++) {
            if (mItemsPanel.transform.GetChild(i).name.Equals(itemToMove.ToString())) {
                // SetAsLastSibling moves the item to the last index.
                mItemsPanel.transform.GetChild(i).SetAsLastSibling();
                break;
            }
        }
    }

    // Remove items
	public void RemoveItem(GAME_ITEMS itemToRemove) {
		GameObject item;
		if(items.TryGetValue(itemToRemove, out item)) {
			items.Remove(itemToRemove);
            // Destroy is deferred to the end of the frame, but the dictionary entry is removed at
            // once.
            Destroy(item);
			Debug.Log("Item removed: " + itemToRemove);
		}
		else {
			Debug.LogWarning("The item " + itemToRemove.ToString() + " is not in the list");
		}
	}

    // clear items dictionary
    public void ClearItems() {
        if (mItemsPanel != null) {
            // Counts down from the last child: with 3 children it destroys indices 2, 1 and 0.
            // Children not tracked in the dictionary are destroyed as well.
            for (int i = mItemsPanel.transform.childCount; i > 0; i--) {
                Destroy(mItemsPanel.transform.GetChild(i - 1).gameObject);
            }
            // The dictionary can only hold entries once AddItem has set the panel, so skipping
            // this when the panel is null leaves nothing behind.
            items.Clear();
        }
    }

    /* Check for item existance */
    public bool HaveItem(GAME_ITEMS itemToCheck) {
        GameObject item;
        return items.TryGetValue(itemToCheck, out item);
    }
    
    // Return all items
    public GAME_ITEMS[] GetAllItems() {
        // Order follows the icons under ItemsPanel; an icon removed this frame is no longer listed.
        List<GAME_ITEMS> returnItems = new List<GAME_ITEMS>();
        // For each child in panel order, this scans the dictionary for the entry that owns that
        // icon. For example, children [S3_Hammer, S2_Cup] give [S3_Hammer, S2_Cup], and children
        // with no entry are skipped.
        for (int i = 0; mItemsPanel != null && i < mItemsPanel.transform.childCount; i++) {
            foreach (var key in items) {
                if (key.Value == mItemsPanel.transform.GetChild(i).gameObject) {
                    returnItems.Add(key.Key);
                }
            }
        }
        return returnItems.ToArray();
    }
    
    // Add items from list
    public void AddItems(GAME_ITEMS[] itemsToAdd) {
        // Items are added in array order, so new icons appear in that order. Duplicates are
        // skipped with a warning.
        for (int i = 0; i < itemsToAdd.Length; ++i) {
            AddItem(itemsToAdd[i]);
        }
    }
    #endregion
}

/*
 * Rebuilds the on-screen bag and equipment from the active user's saved items at startup, and
 * writes the slot contents back when the application quits. Start begins an async chain that loads
 * a sprite bundle and collects the Slot objects of each type, sorted by slotID. For each slot
 * index that has a saved item, it builds an Item copy and an instance of itemPrefab under the
 * matching slot. That slot then keeps the new object in itemObj, which is what OnApplicationQuit
 * reads when it rebuilds the user's item list and calls SaveUser.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using System.Linq;

public class InventoryManager : MonoBehaviour
{
    [SerializeField] GameObject itemPrefab;
    List<Slot> inventorySlotList = new List<Slot>();
    List<Slot> equipSlotList = new List<Slot>();
    // Start is called before the first frame update
    void Start()
    {
        // Start does not wait for this async void call to finish, so the slots may still be empty
        // on the first frames.
        InitializeAsync();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    async void InitializeAsync()
    {
        await PrepareInventory();
        // This runs only after PrepareInventory has finished, so unused assets are released once
        // the sprites have been handed to the item copies.
        await Resources.UnloadUnusedAssets();
    }

    async Task PrepareInventory()
    {
        List<UnityEngine.Object> foundSprite = new List<UnityEngine.Object>();
        List<Sprite> spriteList = new List<Sprite>();
        foundSprite = await AssetLoader.LoadAssetObjectsAsync("sprite-bundle", true);
        // This is an exact runtime type check, so only objects whose type is exactly Sprite are
        // kept.
        spriteList = foundSprite.Where(x => x.GetType() == typeof(Sprite)).Cast<Sprite>().ToList();

        List<ItemModel> items = DataManager.activeUser.items;
        // After sorting, the loop index i is used as the slot ID, so only saved items whose slotID
        // is below the number of slots of that type are loaded.
        inventorySlotList = FindObjectsOfType<Slot>().Where(x => x.type == Slot.SlotType.INVENTORY).OrderBy(x => x.slotID).ToList();
        for (int i = 0; i < inventorySlotList.Count; i++)
        {
            if (items.Any(x => x.slotID == i && x.slotType == Slot.SlotType.INVENTORY))
            {
                AddItemToSlot(Slot.SlotType.INVENTORY, i, spriteList);
            }
            
        }

        equipSlotList = FindObjectsOfType<Slot>().Where(x => x.type == Slot.SlotType.EQUIP).OrderBy(x => x.slotID).ToList();
        for (int i = 0;i < equipSlotList.Count; i++)
        {
            if (items.Any(x => x.slotID == i && x.slotType == Slot.SlotType.EQUIP))
            {
                AddItemToSlot(Slot.SlotType.EQUIP, i, spriteList);
            }
        }
    }

    void AddItemToSlot(Slot.SlotType slotType, int slotID, List<Sprite> spriteList)
    {
        List<ItemModel> items = DataManager.activeUser.items;
        // If several saved items share the same slot ID and type, only the first one is placed.
        ItemModel item = items.Select(x => x).Where(x => x.slotID == slotID && x.slotType == slotType).ToList().FirstOrDefault();

        Item itemToAdd = ScriptableObject.CreateInstance<Item>();
        itemToAdd.itemName = item.itemName;
        itemToAdd.id = item.id;
        itemToAdd.description = item.description;
        itemToAdd.price = item.price;
        itemToAdd.premiumPrice = item.premiumPrice;
        // The sprite is matched by name against the saved spriteName, and itemSprite stays null
        // when no loaded sprite has that name.
        itemToAdd.itemSprite = spriteList.Select(x => x).Where(x => x.name == item.spriteName).ToList().FirstOrDefault();
        
        // The slot is looked up again among all slots by both ID and type, because bag and equip
        // slots can share the same ID.
        Slot targetSlot = FindObjectsOfType<Slot>().Select(x => x).Where(x => x.slotID == slotID && x.type == slotType).FirstOrDefault();
        GameObject itemObj = Instantiate(itemPrefab);
        itemObj.GetComponent<ItemData>().item = itemToAdd;
        itemObj.GetComponent<ItemData>().amount = item.amount;
        itemObj.transform.SetParent(targetSlot.transform);
        itemObj.GetComponent<RectTransform>().localPosition = new Vector3(1f, 1f, 1f);
        itemObj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        itemObj.GetComponent<ItemData>().slotDestination = null;
        // ItemData.Start sets originalSlot again from the object's parent, which is this same
        // slot.
        itemObj.GetComponent<ItemData>().originalSlot = targetSlot;
        targetSlot.itemObj = itemObj;
    }
    void LoadItem()
    {
    }
    private void OnApplicationQuit()
    {
        // This takes slots of both types and keeps only those that currently hold an object.
        List<Slot> occupiedSlots = FindObjectsOfType<Slot>().Select(x => x).Where(x => x.itemObj != null).ToList();
        // The list is cleared before rebuilding, so items destroyed during play are not saved, and
        // each occupied slot adds exactly one entry.
        DataManager.activeUser.items.Clear();
        Debug.Log("clear");

        for (int i = 0; i < occupiedSlots.Count; i++)
        {
            if (occupiedSlots[i].itemObj != null)
            {
                Item item = occupiedSlots[i].itemObj.GetComponent<ItemData>().item;
                ItemModel itemToAdd = new ItemModel();
                itemToAdd.id = item.id;
                itemToAdd.itemName = item.itemName;
                itemToAdd.price = item.price;
                itemToAdd.premiumPrice = item.premiumPrice;
                itemToAdd.description = item.description;
                itemToAdd.amount = occupiedSlots[i].itemObj.GetComponent<ItemData>().amount;
                // An item loaded with no matching sprite has none here and is saved without a name.
                itemToAdd.spriteName = item.itemSprite != null ? item.itemSprite.name : null;
                itemToAdd.slotID = occupiedSlots[i].slotID;
                itemToAdd.slotType = occupiedSlots[i].type;

                DataManager.activeUser.items.Add(itemToAdd);
            }

            
        }
        // Saving happens only after every occupied slot has been written back into
        // activeUser.items.
        GameManager.Instance.dataManager.SaveUser();
    }
}

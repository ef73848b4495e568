/*
 * Makes a UI item draggable between slots while it holds an Item, a stack count shown in its first
 * child's Text, and its current slot. Pointer down records the item's local position and where it
 * was grabbed. Begin drag lifts the item to the root and empties its slot. Drag keeps finding the
 * topmost Slot under the pointer. End drag applies the move rules, places the item, redraws every
 * count and refreshes every slot after half a second. Across types, an equip item dropped into the
 * bag merges into a matching stack or takes the first free bag slot. A bag stack dropped on an
 * equip slot splits off one unit, and any different item already there goes back to the bag.
 * Within one type, the two slots trade their items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class ItemData : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
{
    public Item item;
    public int amount;
    public Slot originalSlot;
    public Slot slotDestination;
    Vector3 rectPosition;
    Vector2 offset;
    Text amountText;
    Image itemImage;
    List<RaycastResult> raycastResults = new List<RaycastResult>();
    private void OnEnable()
    {
        // OnEnable runs before Start, so amountText is already set when Start and UpdateAmount
        // write to it.
        amountText = transform.GetChild(0).GetComponent<Text>();
    }
    private void Start()
    {
        amountText.text = amount.ToString();
        itemImage = GetComponent<Image>();
        itemImage.sprite = item.itemSprite;
        // This also gives originalSlot to objects cloned in OnEndDrag, since each clone takes the
        // slot it was parented into.
        originalSlot = transform.parent.GetComponent<Slot>();
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // This local position is reused for the item, and for any swapped or copied object, inside
        // whichever slot they land in.
        rectPosition = GetComponent<RectTransform>().localPosition;
        // The offset keeps the grab point under the pointer: a pointer at (110,50) on an item at
        // (100,40) gives (10,10), and the item then sits at the pointer minus (10,10).
        offset = eventData.position - new Vector2(transform.position.x, transform.position.y);
        transform.position = eventData.position - offset;
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        // The item leaves its slot during the drag and becomes a child of the hierarchy root.
        transform.SetParent(transform.root);
        transform.position = eventData.position - offset;
        // The slot is emptied here, so every path in OnEndDrag that puts the item back must assign
        // a slot's itemObj again.
        originalSlot.itemObj = null;
        
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position - offset;
        Slot hitSlot = null;
        // RaycastAll refills the reused list sorted front to back, so the first Slot found is the
        // topmost one under the pointer.
        EventSystem.current.RaycastAll(eventData, raycastResults);
        for(int i = 0; i < raycastResults.Count; i++)
        {
            hitSlot = raycastResults[i].gameObject.GetComponent<Slot>();
            if(hitSlot != null)
            {
                break;
            }
        }
        // With no Slot under the pointer, the target falls back to the origin, which sends the
        // item back when it is dropped.
        slotDestination = hitSlot != null ? hitSlot : originalSlot;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        List<Slot> allSlot = new List<Slot>();
        // Both lists are taken when the drop starts, so they include this object but not the
        // clones made below.
        allSlot = FindObjectsOfType<Slot>().ToList();

        List<ItemData> dataList = FindObjectsOfType<ItemData>().ToList();
        
        // Moves between bag and equip slots follow the rules below, while moves within one type
        // only trade places.
        if(slotDestination.type != originalSlot.type)
        {
            switch (slotDestination.type)
            {
                case Slot.SlotType.INVENTORY:
                    {
                        switch (originalSlot.type)
                        {
                            case Slot.SlotType.EQUIP:
                                {

                                    // Matching bag stacks are found through each ItemData's
                                    // originalSlot, which the shared placement at the end keeps up
                                    // to date.
                                    List<ItemData> itemDataList = FindObjectsOfType<ItemData>().Select(x => x).Where(x => x.originalSlot.type == Slot.SlotType.INVENTORY && x.item.id == item.id).ToList();
                                    if(itemDataList.Any())
                                    {
                                        // The stack grows by one whatever this object's amount is,
                                        // so a bag stack of 3 becomes 4 and the dragged object is
                                        // destroyed.
                                        itemDataList.FirstOrDefault().amount++;
                                        for (int i = 0; i < dataList.Count; i++)
                                        {
                                            dataList[i].UpdateAmount();
                                        }
                                        for (int i = 0; i < allSlot.Count; i++)
                                        {
                                            allSlot[i].RefreshSlot();
                                        }
                                        Destroy(gameObject);
                                        // Returning skips the shared placement, and the equip slot
                                        // was already emptied in OnBeginDrag, so it stays empty.
                                        return;
                                    }
                                    else
                                    {
                                        // With no stack to merge into, the item goes to the
                                        // lowest-numbered empty bag slot, whatever slot it was
                                        // dropped on, or back to its equip slot when the bag is
                                        // full.
                                        Slot nextPlaceSlot = FindObjectsOfType<Slot>().Select(x => x).Where(x => x.itemObj == null && x.type == Slot.SlotType.INVENTORY).OrderBy(x => x.slotID).ToList().FirstOrDefault();
                                        slotDestination = nextPlaceSlot != null ? nextPlaceSlot : originalSlot;
                                    }
                                    
                                    
                                }
                                break;
                            case Slot.SlotType.INVENTORY:
                                break;
                        }
                    }
                    break;
                case Slot.SlotType.EQUIP:
                    {
                        switch (originalSlot.type)
                        {
                            case Slot.SlotType.INVENTORY:
                                {
                                    // The equip slot already holds an item, which is replaced
                                    // unless it has the same id.
                                    if(slotDestination.itemObj != null)
                                    {
                                        #region Swap item
                                        bool isSameItem = slotDestination.itemObj.GetComponent<ItemData>().item.id == item.id;
                                        List<ItemData> itemDataList = FindObjectsOfType<ItemData>().Select(x => x).Where(x => x.originalSlot.type == Slot.SlotType.INVENTORY && x.item.id == slotDestination.itemObj.GetComponent<ItemData>().item.id).ToList();
                                        if (isSameItem)
                                        {
                                            // Break leaves the inner switch and skips both the
                                            // replacement and the split, so the shared placement
                                            // puts the item back in its bag slot.
                                            slotDestination = originalSlot;
                                            break;
                                        }
                                        else
                                        {
                                            if (itemDataList.Any())
                                            {
                                                // The replaced equip item goes back to the bag as
                                                // one more unit on its matching stack.
                                                itemDataList.FirstOrDefault().amount++;
                                            }
                                            else
                                            {
                                                // With no matching stack, a one-unit copy of the
                                                // replaced item goes to the first empty bag slot.
                                                // With none free, nothing is swapped and the
                                                // dragged item goes back to its bag slot.
                                                Slot copySlot = FindObjectsOfType<Slot>().Select(x => x).Where(x => x.itemObj == null && x.slotID != originalSlot.slotID && x.type == Slot.SlotType.INVENTORY).OrderBy(x => x.slotID).ToList().FirstOrDefault();
                                                if (copySlot == null)
                                                {
                                                    slotDestination = originalSlot;
                                                    break;
                                                }
                                                // The copy clones the equipped object, and its own
                                                // Start reads originalSlot from copySlot as its
                                                // parent.
                                                GameObject itemObj = Instantiate(slotDestination.itemObj);
                                                itemObj.GetComponent<ItemData>().amount = 1;
                                                itemObj.transform.SetParent(copySlot.transform);
                                                itemObj.GetComponent<RectTransform>().localPosition = rectPosition;
                                                itemObj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                                                itemObj.GetComponent<ItemData>().slotDestination = null;
                                            }
                                        }

                                        // Only after the replaced item has been moved out is the
                                        // equip slot emptied, so the check below can place the
                                        // dragged item.
                                        Destroy(slotDestination.itemObj);
                                        slotDestination.itemObj = null;
                                        #endregion
                                    }

                                    // A stack of more than one is split: for example, a stack of 5
                                    // leaves 4 in the bag slot and puts a copy with amount 1 in
                                    // the equip slot. A single item moves whole through the shared
                                    // placement below.
                                    if(slotDestination.itemObj == null && amount > 1)
                                    {
                                        // The clone copies this object's fields, including amount
                                        // and item, and amount is then set to 1.
                                        GameObject itemObj = Instantiate(gameObject);
                                        itemObj.GetComponent<ItemData>().amount = 1;
                                        itemObj.transform.SetParent(slotDestination.transform);
                                        itemObj.GetComponent<RectTransform>().localPosition = rectPosition;
                                        itemObj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                                        itemObj.GetComponent<ItemData>().slotDestination = null;
                                        slotDestination.itemObj = itemObj;
                                        // The target is reset to the origin, so the remaining
                                        // stack goes back to its bag slot.
                                        slotDestination = originalSlot;
                                        amount--;
                                    }

                                }
                                break;
                        }
                    }
                    break;





            }
            
        }
        else
        {
            // When the target holds an item, that item moves to the origin slot at the dragged
            // item's saved position, and the dragged item takes its place below.
            if(slotDestination != originalSlot)
            {
                if (slotDestination.itemObj != null)
                {
                        slotDestination.itemObj.transform.SetParent(originalSlot.transform);
                        slotDestination.itemObj.GetComponent<ItemData>().originalSlot = originalSlot;
                        originalSlot.itemObj = slotDestination.itemObj;
                        slotDestination.itemObj.GetComponent<RectTransform>().localPosition = rectPosition;
                }
            }
        }


        // Every path that reaches this point places the item in slotDestination, makes that its
        // new originalSlot, and clears slotDestination for the next drag.
        transform.SetParent(slotDestination.transform);
        GetComponent<RectTransform>().localPosition = rectPosition;
        slotDestination.itemObj = this.gameObject;
        originalSlot = slotDestination;
        slotDestination = null;
        // Counts are redrawn for every ItemData found when the drop began, so merged and split
        // stacks show their new amounts.
        for (int i = 0; i < dataList.Count; i++)
        {
            dataList[i].UpdateAmount();
        }
        // Slots are refreshed half a second later through LeanTween, using the slot list taken
        // when the drop began.
        LeanTween.delayedCall(0.5f, () => {
            for (int i = 0; i < allSlot.Count; i++)
            {
                allSlot[i].RefreshSlot();
            }
        });
    }
    public void UpdateAmount()
    {
        amountText.text = amount.ToString();
    }
    void Update()
    {
        
    }
}

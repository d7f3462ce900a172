/*
 * Wires each child Button under this object into a character-select grid, where a slot's id is its
 * position in the list, which follows child order. Hovering sends a move request to the page
 * component on the object tagged MainCamera. Clicking sends a select request and disables the
 * global dispatcher while it is pending. Only a successful reply moves the toggled state from the
 * previous selection to the clicked slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSlots : MonoBehaviour {
    private CharacterSelectionMpPage page;
    private GlobalDispatcher gl;
    /// <summary>
    /// 28 is only the initial capacity; the list grows to however many children exist.
    /// </summary>
    private List<Button> slots = new List<Button>(28);
    private int selectSlotID = -1;

    void Awake () {
        page = GameObject.FindGameObjectWithTag("MainCamera").transform.GetComponent<CharacterSelectionMpPage>();
        
        gl = GlobalDispatcher.GetInstance();

        int count = transform.GetChildCount();
        for (int i = 0; i < count; ++i) {
            Transform child = transform.GetChild(i);
            string name = child.name;
            Button slot = child.GetComponent<Button>();

            Debug.Log("name " +name+", "+i);

            if (name == "random") {
                // The child named random is set not to toggle on its own.
                slot.isToggle = false;
            }

            slot.atlasName = name + "Atlas";
            slot.onMouseOver = delegate() {
                int id = GetSlotID(slot);
                page.SendMoveRequest(id);
            };
            slot.onClick = delegate() {
                int id = GetSlotID(slot);

                // The dispatcher stays disabled until the select callback runs, and that callback
                // re-enables it whether or not the request succeeded.
                gl.Disable(true);

                page.SendSelectRequest(id, delegate(bool success) {
                    if (success) {
                        if (selectSlotID != -1) {
                            GetSlot(selectSlotID).SetToggle(false);
                        }

                        slot.SetToggle(true);
                        selectSlotID = id;
                    }

                    gl.Enable();
                });

                Debug.Log("clicked " + slot.name + ", " + id);
                SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
            };

            slots.Add(slot);
        }
    }

    void Start () {
    }

    private GameObject GetPrefab(string path) { 
        return DisplayController.GetInstance().Add(path);
    }

    void Update () {
    }

    /// <summary>
    /// Returns -1 for a button that was not added in Awake.
    /// </summary>
    public int GetSlotID(Button slot) {
        return slots.IndexOf(slot);
    }

    public Button GetSlot(int id) {
        return slots[id];
    }

    public void Select(int id) {
        slots[id].SetToggle(true);
    }

    public void Select(Button slot) {
        if (slot == null) {
            return;
        }

        slot.SetToggle(true);
    }

    public void Diselect(int id) {
        slots[id].SetToggle(false);
    }

    public void Diselect(Button slot) {
        if (slot == null) {
            return;
        }

        slot.SetToggle(false);
    }

    public void DiselectAll() {
        foreach (Button child in slots) {
            child.SetToggle(false);
        }
    }
}

/*
 * Wires each child Button into a team-select row, where a slot's id is its child index. Hovering
 * plays that team's sound and previews the team on the page found on the main camera. Clicking
 * moves the toggled selection to the chosen slot and tells the page.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamSlots : MonoBehaviour 
{
    private ArcadeSelectionPage page;
    private GlobalDispatcher gl;
	private List<Button> slots = new List<Button>(10);
	private int selectSlotID = -1;
    void Awake () {
		page = GameObject.FindGameObjectWithTag("MainCamera").transform.GetComponent<ArcadeSelectionPage>();
		
		gl = GlobalDispatcher.GetInstance();
		
		SfxController.GetInstance();
		
		int count = transform.GetChildCount();
		for (int i = 0; i < count; ++i) {
			Transform child = transform.GetChild(i);
			string name = child.name;
		    Button slot = child.GetComponent<Button>();

			slot.atlasName = name + "Atlas";
			slot.onMouseOver = delegate() {
				int id = GetSlotID(slot);

				SfxController.GetInstance().PlaySFX(SBHelper.GetInstance().GetTeamSFX(id), 1f);

                page.ViewTeam(id);
			};
		    slot.onClick = delegate() {
				int id = GetSlotID(slot);
				// Slot 7 picks a random team: Random.Range with ints excludes the upper bound, so
				// id becomes 0-6, and that slot is toggled rather than slot 7.
				if (id == 7) {
					id = Random.Range(0, 7);
				}

				if (selectSlotID != -1) {
					Diselect(selectSlotID);
				}

				selectSlotID = id;
				Select(selectSlotID);
				page.SelectTeam(selectSlotID);

				Debug.Log("clicked " + slot.name + ", " + id);
			};

			slots.Add(slot);
		}
    }

    void Start () {
		// Starting at 7 means the first click untoggles slot 7 before selecting the new one.
		selectSlotID = 7;
    }

	void Update () {
	}

    private GameObject GetPrefab(string path) { 
        return DisplayController.GetInstance().Add(path);
    }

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

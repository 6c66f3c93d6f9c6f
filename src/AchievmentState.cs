using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This script stores the state of each achievment (locked or unlocked)
/// To do this it stores the achievment kinds with ther done state.
/// See AchievmentList.Kind for details and GetItemStateByKind() for details of the internal storage of the kind-done state. 
/// </summary>
public class AchievmentState : MonoBehaviour {
	[Serializable]
	public class Item {
		public AchievmentList.Kind kind;
		public bool done;
		
		public int collectCount;
		
		public DateTime date = new DateTime();
	}
	
	/// <summary>
	/// This gives access to some attributes of the achievments such as description, icon name and so on
	/// Must be stored to link the internal kind values with the achievment description
	/// </summary>
	public AchievmentList achievmentList;
	
	public Item[] achievments;
	/// <summary>
	/// Maps kind to array index, built from the catalogue's order, so the state array must share
	/// that order and length.
	/// </summary>
	private Dictionary<AchievmentList.Kind, int> achLookup = new Dictionary<AchievmentList.Kind, int>();
	
	
	public AchievmentState() {
		Array achKinds = Enum.GetValues(typeof(AchievmentList.Kind));
		
		achievments = new Item[achKinds.Length];
		for (int iA = 0; iA < achKinds.Length; iA++) {
			achievments[iA] = new Item();
			achievments[iA].kind = (AchievmentList.Kind) achKinds.GetValue(iA);
		}
	}
	
    /// <summary>
    /// achievmentList must be assigned before Awake; a duplicate kind in the catalogue makes Add
    /// throw.
    /// </summary>
    public void Awake()
    {
		for (int iA = 0; iA < achievmentList.achievments.Length; iA++) {
			AchievmentList.Item listItem = achievmentList.achievments[iA];
			achLookup.Add(listItem.kind, iA);
		}
	}

    /// <summary>
    /// An unknown kind yields index -1 and an out-of-range exception here.
    /// </summary>
    public Item GetItemStateByKind(AchievmentList.Kind kind)
    {
        return achievments[GetIndexOfItemByKind(kind)];
    }
	
    /// <summary>
    /// The done argument is ignored: any call marks an undone achievement as done. Returns true
    /// only on the first unlock.
    /// </summary>
    public bool SetItemState(AchievmentList.Kind kind, bool done)
    {
        int itemIndex = GetIndexOfItemByKind(kind);
        if (!achievments[itemIndex].done)
        {
            MarkAchievmentAsDone(itemIndex);
			return true;
        }
		return false;
    }

    /// <summary>
    /// Adds relCount to the running count; returns true only on the call that crosses the goal,
    /// false once done.
    /// </summary>
    public bool SetItemState(AchievmentList.Kind kind, int relCount)
    {
        int itemIndex = GetIndexOfItemByKind(kind);
		if (achievments[itemIndex].done) {
			return false;
		}
		
        int universalNumber = achievmentList.GetUniversalNumberByKind(kind);
        achievments[itemIndex].collectCount += relCount;
		
        if (achievments[itemIndex].collectCount >= universalNumber)
        {
            MarkAchievmentAsDone(itemIndex);
			return true;
        }
		return false;
	}
	
    /// <summary>
    /// Clamps the count to the goal so overshoot is not stored, and stamps the local unlock time.
    /// </summary>
    private void MarkAchievmentAsDone(int itemIndex) {
        int universalNumber = achievmentList.GetUniversalNumberByKind(achievments[itemIndex].kind);
        achievments[itemIndex].collectCount = universalNumber;
        achievments[itemIndex].date = DateTime.Now;
        achievments[itemIndex].done = true;
	}

    private int GetIndexOfItemByKind(AchievmentList.Kind kind)
    {
        int index;
        if (achLookup.TryGetValue(kind, out index))
            return index;

        return -1;
    }
}

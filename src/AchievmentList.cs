/*
 * Holds one descriptive record per achievement kind. The constructor fills the array with one Item
 * per enum value, in the order Enum.GetValues returns them. Both lookups scan that array from the
 * start and use the first record whose kind matches. AchievmentState asks this class for the
 * universal number to decide when a counted achievement is complete.
 */
using UnityEngine;
using System;

public class AchievmentList : MonoBehaviour {
    [Serializable]
    public enum Kind { 
        timeInAir = 0,
		jumpHeight = 1,
 		driveAroundAllTrafficJams = 2,
 		tripleStunt = 3,
 		quadupleStunt = 4,
 		quintupleStunt = 5,
 		stuntDone01 = 6,
 		stuntDone02 = 7,
 		stuntDone03 = 8,
 		scenario01Done = 9,
 		scenario02Done = 10,
 		scenario03Done = 11,
		scenario04Done = 12,
		collectAllSouvenirsInScenario01 = 13,
		collectAllSouvenirsInScenario02 = 14,
		collectAllSouvenirsInScenario03 = 15,
		collectAllSouvenirsInScenario04 = 16,
		playWholeStoryMode = 17,
		noCrash = 18,
		collectEnergy = 19
	}
	
	[Serializable]
	public class Item {
		public AchievmentList.Kind kind;
		
		public string title = "-- NoTitle --";
		public string lockedDescription = "-- NoLockedDescription --";
		public string unlockedDescription = "-- NoUnlockedDescription --";
		public string iconName = "-- NoIconName --";
		
		public string iphoneId = "AchId_";
		/// <summary>
		/// This is the target count for counted achievements. The default of -1 is the same value
		/// GetUniversalNumberByKind returns for an unknown kind.
		/// </summary>
		public int universalNumber = -1; // how often have to make the achievement, so it will be accepted as done?
						  
		public Item() {}	
	}
	
	public Item[] achievments;
	
	public AchievmentList() {
		Array achKinds = Enum.GetValues(typeof(Kind));
		
		achievments = new Item[achKinds.Length];
		for (int iA = 0; iA < achKinds.Length; iA++) {
			achievments[iA] = new Item();
			achievments[iA].kind = (Kind) achKinds.GetValue(iA);
		}
	}
	
	public Item GetItemByKind(AchievmentList.Kind kind) {
		for (int iA = 0; iA < achievments.Length; iA++) {
			if (achievments[iA].kind == kind) {
				return achievments[iA];
			}
		}
		
		// The result is null when no entry has this kind, so callers must check it before use.
		return null;
	}
	
	public int GetUniversalNumberByKind(AchievmentList.Kind kind) {
		for (int iA = 0; iA < achievments.Length; iA++) {
			if (achievments[iA].kind == kind) {
				return achievments[iA].universalNumber;
			}
		}
		
		return -1;
	}
	
}

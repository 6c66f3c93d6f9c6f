/*
 * Label references for one row: a player name and a score.
 */
using UnityEngine;

public class LadderboardItem : MonoBehaviour
{
	public UILabel playerName;
	public UILabel score;
}

/*
 * Widget references for one achievement row, filled by Achievmentmenu.
 */
using UnityEngine;

public class AchievmentItem : MonoBehaviour
{
	public UISprite icon;
	public UILabel title;
	public UILabel description;
}

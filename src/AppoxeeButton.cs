/*
 * Shows pushMailName on the background sprite while the mail count is positive and pushOffName
 * otherwise, refreshing on enable, on start and on every SetMailCount call.
 */
using UnityEngine;

public class AppoxeeButton : MonoBehaviour {
	public string pushMailName = string.Empty;
	public string pushOffName = string.Empty;
	
	public UISprite background;
	
	private int numberOfMails;

	void OnEnable()
	{
		this.UpdateGraphics();
	}
	
	void Start () 
	{
		this.UpdateGraphics();
	}
	public void SetMailCount(int numberOfMails)
	{
		this.numberOfMails = numberOfMails;
		this.UpdateGraphics();
	}
	private void UpdateGraphics()
	{
		background.spriteName = this.numberOfMails > 0 ? this.pushMailName : this.pushOffName;
	}
}

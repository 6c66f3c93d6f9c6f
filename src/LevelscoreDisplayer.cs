/*
 * Plays the per-level score breakdown as a timed state machine driven from Update. StartAnimation
 * arms it, and UpdateSequence then fades the panel in, fades in each score item in playQueue
 * order, adds each item's score into a running total, waits, fades out, hides the panel and
 * notifies onDoneReceiver. UI objects come from a LevelscoreAssigner found in the scene, scores
 * from HighscoreHandler and number formatting from StoryState. All three are looked up again in
 * Start, ResetForNewLevel and StartAnimation. A mouse click during the middle sequences jumps
 * every animation to its end. The bags kind acts as a multiplier on the total rather than an added
 * score.
 */
using UnityEngine;

/// <summary>
/// displays the very detailed highscore animation CalulationScreen.
/// attach to an empty/emptyish gameobject
/// </summary>
public class LevelscoreDisplayer : MonoBehaviour
{
	/// <summary>
	/// Object that gets functionName through SendMessage when the animation finishes or cannot
	/// start; when null, no callback is sent.
	/// </summary>
	public GameObject   onDoneReceiver              = null;
	
	public string       functionName                = string.Empty;

	/// <summary>
	/// Delays for the waiting steps of UpdateSequence, each compared with sequenceTimer's elapsed
	/// time.
	/// </summary>
	public Times        times                       = new Times();
	
	/// <summary>
	/// Localization keys for the title, indexed by the current level number minus one, so level 1
	/// uses entry 0.
	/// </summary>
	public string[]     levelNames                  = new string[3];
	
	/// <summary>
	/// Order in which items are shown and summed; its length sets how many steps sequences 3 and 5
	/// take. A bags entry multiplies the running total, so its position matters: coins 100,
	/// souvenirs 50, then bags 2 give 300, while bags first would multiply 0.
	/// </summary>
	public Highscore.ScoreKind[] playQueue          = new Highscore.ScoreKind[7];
	
	/// <summary>
	/// Scene references refreshed by GetNecessaryVariables.
	/// </summary>
	private HighscoreHandler    highscoreHandler    = null;
	private StoryState      	storyState      	= null;
	private LevelscoreAssigner  assigner            = null;
	
	private bool                isAnimating         = false;        // currently animating?
	private int                 currentSequence     = 0;            // current sequence. see UpdateSequence
	private int                 currentItem         = 0;
	/// <summary>
	/// Float so a bags factor such as 1.5 is applied before the total is rounded for display.
	/// </summary>
	private float               currentTotalscore   = 0;
	private int                 cashingItem         = 0;            // index of the score item that calls 'cash in': displays the final totalscore
	
	/// <summary>
	/// Restarted on every item and sequence change, so each wait is measured from the previous
	/// step.
	/// </summary>
	private Timer               sequenceTimer       = new Timer();
	
	
	// Use this for initialization
	void Start() 
	{
		// Hides the panel at startup; without a LevelscoreAssigner there is none to hide.
		ResetForNewLevel();        
	}
	// Update is called once per frame
	void Update() 
	{        
	    // The sequence step runs before the abort check, so a click in the same frame overrides
	    // the step just taken.
	    UpdateSequence();
		ControlAbort();
	}
	
	// reset its state for display a new level: hide the hud animation
	public void ResetForNewLevel()
	{
		// Besides hiding the panel, a missing HighscoreHandler or assigner here also fires the
		// done callback.
		GetNecessaryVariables();		
		if( assigner != null )
			assigner.panelObject.SetActiveRecursively( false );		
	}
	// start the animation
	public void StartAnimation()
	{
		// A call while running is ignored, so the run is not restarted from sequence 0.
		if( isAnimating ) return;
		
		   isAnimating = true;
		currentSequence        = 0;
		currentItem            = 0;
		// Runs after isAnimating is set, so a missing reference can clear it again and fire the
		// callback instead of letting UpdateSequence use null references.
		GetNecessaryVariables();
	}
	private void ControlAbort()
	{
		if( isAnimating == false ) return;
		// Only sequences 1 to 5 can be skipped: sequence 0 has not yet filled the labels, and from
		// 6 on every item is already complete.
		if( currentSequence <= 0 || currentSequence >= 6 ) return;
		
	
		if( Input.GetMouseButtonDown( 0 ) )
		{
			HighscoreHandler highscoreHandler = FindObjectOfType( typeof( HighscoreHandler ) ) as HighscoreHandler;
			
			// The label jumps straight to the final level total, because the per-item additions of
			// sequence 5 will not run.
			if( highscoreHandler != null )
				assigner.totalScoreLabel.text = storyState.GetScoreAsDisplayed( Mathf.RoundToInt( highscoreHandler.highscore.GetTotalLevelscore() ) );
			
			// Every descendant of the panel that has an Animation is activated, including items
			// not yet faded in, and each of its clips is set to the last frame; Sample applies
			// that pose at once instead of waiting for playback.
			GameObject [] childs = Global.GetDeepChilds( assigner.panelObject );
			foreach( GameObject child in childs )
			{
				UnityEngine.Animation animation = child.animation;
				
				if( animation != null )
				{
					child.SetActiveRecursively( true );
					
					foreach( AnimationState state in animation )
						state.normalizedTime = 1.0f;
					
					animation.Sample();
				}
			}
			
			// Jumps straight to the wait before fade-out, skipping the remaining item steps; the
			// wait is measured from the click.
			currentSequence = 6;
			sequenceTimer.Restart();
		}
	}
	// statemechine to determine wether to fade-in a panel or add score etc
	private void UpdateSequence()
	{
		if( isAnimating == false ) return;
		
		switch( currentSequence )
		{
			// Runs once: moves pending scores into the highscore, resets the panel and labels,
			// starts the panel fade-in, picks the cashing item and then advances to sequence 1.
			case 0  :
			          highscoreHandler.AddAllPendingScoresToHighscore();
				      highscoreHandler.UpdateNonAddAbleLevelscores();
			          // various initialisation
					  assigner.panelObject.SetActiveRecursively( true );
					  SetScoreItemActivity( false );
					  currentTotalscore               = 0;
					  assigner.totalScoreLabel.text   = string.Empty + 0.0f;
					  // Level number 1 maps to levelNames[0].
					  assigner.titleLabel.text        = LocaHandler.GetText( levelNames[highscoreHandler.highscore.GetLevelNumber()-1] );
					  // Item texts are filled while the items are still hidden by the call above,
					  // so they are ready when each one fades in.
					  for( int i=0; i<playQueue.Length; i++ )
					  if( playQueue[i] != Highscore.ScoreKind.bags )
					  {
						  GameObject item = GetScoreItemByType( playQueue[i] );
						  UILabel    text = GetScoreItemText  ( item );
					      text.text = GetScoreItemText  ( playQueue[i] );
					  }					  					  
					  // Stopping first makes the fade-in start over even if the panel clip was
					  // still playing.
					  assigner.panelAniHandler.Stop();
					  assigner.panelAniHandler.Play( assigner.panelAniNames.fadeIn );					 
					  // determine the last score item which have a score higher than zero, or a bags
					  // factor higher than one
					  for( int i=playQueue.Length-1; i>=0; i-- )
					  {
					      // Example: if the last three non-bags entries score 0 and index 3 scores
					      // 120, cashingItem becomes 3. If no entry qualifies, cashingItem keeps
					      // its previous value.
					      float score = highscoreHandler.highscore.GetLevelscore( playQueue[i] );
						  Highscore.ScoreKind type = playQueue[i];
						  
						  if( ( type != Highscore.ScoreKind.bags && score > 0.0f ) ||
						      ( type == Highscore.ScoreKind.bags && score > 1.0f      ) )
						  {
					          cashingItem = i;
						      break;
						  }
					  }					  					  
					  GoToNextSequence();
			          break;
			// Waits until the panel fade-in clip has finished.
			case 1  :
			          if( assigner.panelAniHandler.isPlaying == false )
					      GoToNextSequence();
			          break;
			case 2  :
			          if( sequenceTimer.GetTotalTime() >= times.afterPanelAni )
					      GoToNextSequence();
			          break;
			case 3  :
			          // A bags entry is never faded in here; it is passed over.
			          if( playQueue[currentItem] == Highscore.ScoreKind.bags ) { GoToNextScoreItem(); break; }
			          // Once scoreItems has elapsed since the previous step, the current item is
			          // activated and faded in; the cashing item gets its own sound.
			          if( sequenceTimer.GetTotalTime() >= times.scoreItems && playQueue[currentItem]!= Highscore.ScoreKind.bags )
			          {			              					  
					      SetScoreItemActivity( true, currentItem );
						  
					      GameObject   item      = GetScoreItemByType( playQueue[currentItem] );
						  UnityEngine.Animation animation = GetScoreItemAni( item, assigner.itemAniNames.itemFadeIn );
						  animation.Play( assigner.itemAniNames.itemFadeIn );
						  
						  if( currentItem == cashingItem ) 
						        SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.FinalScoreIn );
					      else  SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.HighScoreIn );
						  
						  // Advances the same way GoToNextScoreItem does; after the last entry it
						  // moves to sequence 4 with currentItem reset to 0.
						  currentItem++;						  
						  sequenceTimer.Restart();
						  if( currentItem >= playQueue.Length )
		 				      GoToNextSequence();
					  }					  					  
			          break;
			case 4  :
			          if( sequenceTimer.GetTotalTime() >= times.beforeItemAppend )
					      GoToNextSequence();
			          break;
			case 5  : 
					  // Uses the same rule as the cashing-item search: scores of 0 or less, and
					  // bags factors of 1 or less, are passed over in the same frame, so a bags
					  // factor of 1.0 plays nothing and leaves the total unchanged.
					  float value = highscoreHandler.highscore.GetLevelscore( playQueue[currentItem] );
					
					  if( value <= 0.0f || ( playQueue[currentItem] == Highscore.ScoreKind.bags && value <= 1.0f ) )
					  {
					      GoToNextScoreItem();
						  break;
					  }
			          if( sequenceTimer.GetTotalTime() >= times.scoreItemsAppend )
					  {	
					       GameObject   item      = GetScoreItemByType( playQueue[currentItem] );
					       UnityEngine.Animation animation = GetScoreItemAni( item, assigner.itemAniNames.itemAppend );
					       animation.Play( assigner.itemAniNames.itemAppend );
					       
						   if( currentItem == cashingItem ) 
						         SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.FinalScore );
					       else  SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.HighScore );
						   
						   // Bags multiplies the running total; every other kind adds to it.
						   if( playQueue[currentItem] == Highscore.ScoreKind.bags )
						        currentTotalscore *= value;
						   else currentTotalscore += value;
						   assigner.totalScoreLabel.text = storyState.GetScoreAsDisplayed( Mathf.RoundToInt( currentTotalscore ) );
						   // The total-score pulse plays only when the value rounds above zero, so
						   // a 0.4 contribution changes the total silently.
						   if( Mathf.Round( value ) > 0.0f )
						   {
						        assigner.totalScoreAni.Stop();
						        assigner.totalScoreAni.Play();
						   }
					       GoToNextScoreItem();
					  }			          
			          break;
			// Both the normal path and an abort arrive here; after afterAppend the panel fade-out
			// starts.
			case 6  :
			          if( sequenceTimer.GetTotalTime() >= times.afterAppend )
					  {				  
					      assigner.panelAniHandler.Stop();
					      assigner.panelAniHandler.Play( assigner.panelAniNames.fadeOut );	
					      GoToNextSequence();
					  }
				      break;
			// When the fade-out ends, the panel is hidden and OnAnimationDone clears isAnimating,
			// so UpdateSequence stops stepping.
			case 7  :
			          if( assigner.panelAniHandler.isPlaying == false )
					  {
					      assigner.panelObject.SetActiveRecursively( false );			      
					      OnAnimationDone();
					  }
			          break;			
		}
	}
	
	/// <summary>
	/// Moves to the next queue entry, restarts the wait and leaves the item pass after the last
	/// entry.
	/// </summary>
	private void GoToNextScoreItem()
	{
		currentItem++;						  
		sequenceTimer.Restart();
		if( currentItem >= playQueue.Length )
		    GoToNextSequence();		
	}
	/// <summary>
	/// Resetting currentItem makes the next item pass start from the first queue entry.
	/// </summary>
	private void GoToNextSequence()
	{
		sequenceTimer.Restart();
		currentItem    = 0;
		currentSequence ++;		
	}
	
	/// <summary>
	/// When HighscoreHandler or the assigner is missing, the done callback still fires, so a
	/// receiver waiting for it is not left hanging.
	/// </summary>
	private void GetNecessaryVariables()
	{
	    assigner					    = FindObjectOfType( typeof( LevelscoreAssigner ) ) as LevelscoreAssigner;
		highscoreHandler			    = FindObjectOfType( typeof( HighscoreHandler )   ) as HighscoreHandler;
		storyState					    = FindObjectOfType( typeof( StoryState )         ) as StoryState;
		if( highscoreHandler == null ||
		    assigner         == null   )
		{
			isAnimating = false;
			OnAnimationDone();
			Debug.LogWarning( "LevelscoreDisplayer.GetNecessaryVariables(): HighscoreHandler or LevelscoreAssigner don't found. Animation will not play." );
			return;
		}
	}	
	/// <summary>
	/// With DontRequireReceiver, SendMessage raises no error if the receiver has no method called
	/// functionName.
	/// </summary>
	private void OnAnimationDone()
	{
		isAnimating = false;
		
		if( onDoneReceiver != null )
		    onDoneReceiver.SendMessage( functionName, null, SendMessageOptions.DontRequireReceiver );
	}
	/// <summary>
	/// Maps a score kind to its item object from the assigner; any other kind gives null.
	/// </summary>
	private GameObject GetScoreItemByType( Highscore.ScoreKind type ) 
	{
	    switch( type )
        {
		    case Highscore.ScoreKind.coins : return assigner.scoreItems.coin;           
		    case Highscore.ScoreKind.souvenirs :  return assigner.scoreItems.souvenir;        
		    case Highscore.ScoreKind.bags : return assigner.scoreItems.bags;         
		    case Highscore.ScoreKind.jumpHeight : return assigner.scoreItems.jumpHeight;     
		    case Highscore.ScoreKind.stunts : return assigner.scoreItems.stunts;        
		    case Highscore.ScoreKind.time : return assigner.scoreItems.time;            
		    case Highscore.ScoreKind.timeInAir : return assigner.scoreItems.timeInAir;     
		    default : return null;
		} 	
	}
	/// <summary>
	/// Returns the item's own Animation without checking clipName; otherwise it returns the first
	/// descendant whose Animation holds that clip, or null.
	/// </summary>
	private UnityEngine.Animation GetScoreItemAni( GameObject scoreItem, string clipName )
	{
		if( scoreItem.animation != null )
			return scoreItem.animation;
	    
		GameObject[] childs = Global.GetDeepChilds( scoreItem );
		
		foreach( GameObject child in childs )
			if( child.animation       != null &&
				child.animation.GetClip( clipName ) != null )
				return child.animation;   
		
		return null;
	}
	/// <summary>
	/// Uses the item's own UILabel first, then the first descendant that has one, else null.
	/// </summary>
	private UILabel GetScoreItemText( GameObject scoreItem )
	{
		UILabel text = scoreItem.GetComponent<UILabel>();
		
		if( text != null )
			return text;
		
	    GameObject [] childs = Global.GetDeepChilds( scoreItem );
		foreach( GameObject child in childs )
		{
			UILabel childText = child.GetComponent<UILabel>();
			if( childText != null )
				return childText;
		}
		
		return null;
	}	
	/// <summary>
	/// A negative index toggles every non-bags item in playQueue, otherwise only that entry; bags
	/// entries are never toggled.
	/// </summary>
	private void SetScoreItemActivity( bool active, int queueIndex = -1 )
	{
	    if( queueIndex < 0 )
		{
			for( int i=0; i<playQueue.Length; i++ )
				if( playQueue[i] != Highscore.ScoreKind.bags )
		            GetScoreItemByType( playQueue[i] ).SetActiveRecursively( active );
		}
		else if( playQueue[queueIndex] != Highscore.ScoreKind.bags )
		    GetScoreItemByType( playQueue[queueIndex] ).SetActiveRecursively( active );
	}
		
	/// <summary>
	/// Bags shows "* " and the factor, or "  -" when the factor is 1 or less. Additive kinds show
	/// "+ " and the rounded score in StoryState's display format, so 12.6 is formatted as 13.
	/// Unknown kinds give an empty string.
	/// </summary>
	private string GetScoreItemText( Highscore.ScoreKind kind )
	{
		switch( kind )
		{
			case Highscore.ScoreKind.bags : 
				float val = highscoreHandler.highscore.GetLevelscore( kind );
				if( val <= 1.0f ) return "  -";
				else return "* " + highscoreHandler.highscore.GetLevelscore( kind );
			
			case Highscore.ScoreKind.coins :
			case Highscore.ScoreKind.souvenirs :
			case Highscore.ScoreKind.stunts :
			case Highscore.ScoreKind.time :
			case Highscore.ScoreKind.timeInAir :			
			case Highscore.ScoreKind.jumpHeight :
				return "+ " + storyState.GetScoreAsDisplayed( Mathf.RoundToInt( highscoreHandler.highscore.GetLevelscore( kind ) ) );
				 
			default : 
				return string.Empty;
		}
	}
	
	/// <summary>
	/// Serializable so the delays can be edited in the Inspector.
	/// </summary>
	[System.Serializable]
	public class Times
	{
		/// <summary>
		/// Gap before each item fade-in in sequence 3.
		/// </summary>
		public float scoreItems                    = 0.75f;		
		/// <summary>
		/// Gap before each score is added in sequence 5.
		/// </summary>
		public float scoreItemsAppend              = 0.5f;
		public float afterPanelAni                 = 0.5f;	
		public float beforeItemAppend              = 1.0f;
		/// <summary>
		/// Wait after the last addition, or after an abort, before the panel fades out.
		/// </summary>
		public float afterAppend                   = 2.0f;
	}
}

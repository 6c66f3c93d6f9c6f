/*
 * Animates the end-of-scenario results with the same kind of timed state machine as the level
 * display. It fades the panel in, fades in one row per level total and then the all-bags and
 * all-souvenirs bonus rows, and adds each row into the running total. It then optionally shows a
 * new-record effect, and finally shows the buttons and fires the callback. Rows 0 to
 * levelItems.Length-1 are levels, row levelItems.Length is the all-bags bonus and the next row is
 * the all-souvenirs bonus, so three levels give five rows. Unlike the level display, the panel
 * stays visible after the callback.
 */
using UnityEngine;

/// <summary>
/// displays and animates scenarioscore results
/// task: display levelscores(3) and bonus scores(2) line by line. shows the scenario total and checks for a new record
///		  animate the panel sprite, 3+2 score lines and the total
/// </summary>
public class ScenarioscoreDisplayer : MonoBehaviour
{
    public GameObject   onDoneReceiver              = null;                 // on done callback

    public  bool                scenarioscoreHasImproved    = false;        // use these members to notice storyhandler, so it can go on with new record stuff
    /// <summary>
    /// Shown as "+ " on the new-record label in sequence 6, and read only when
    /// scenarioscoreHasImproved is true; both must be set before the run reaches sequence 6 to take
    /// effect.
    /// </summary>
    public  int                 improvedScenarioscore       = 0;

    public string       functionName                = string.Empty;         // function name for the callback

    /// <summary>
    /// Delays for the waiting steps, each compared with sequenceTimer's elapsed time.
    /// </summary>
    public ScenarioscoreDisplayer.Times   times     = new Times();          // a customizable timing structure
    
    /// <summary>
    /// Indexed by the scenario number minus one, so scenario 4 uses entry 3.
    /// </summary>
    public string[]                       scenarioNames    = new string[4];
    /// <summary>
    /// Indexed by row, matching assigner.levelItems.
    /// </summary>
    public string[]                       levelNames       = new string[3];

    private HighscoreHandler    highscoreHandler    = null;
	private StoryState          storyState          = null;
	private ScenarioscoreAssigner  assigner         = null;
	
	private bool                isAnimating         = false;                // am i currently doing my thing?
	private int                 currentSequence     = 0;                    // controls various animation states (fade-in, append levelscores, ...)
	private int                 currentItem         = 0;                    // controls items within a sequence (levelscore1 after this, levelscore2 after this ...)
	private float               currentTotalscore   = 0;                    // helper for displaying the total score    
	private int                 cashingItem         = 0;                    // index of the last displayed item, which was non-zero
	
	/// <summary>
	/// Restarted on every row and sequence change, so each wait counts from the previous step.
	/// </summary>
	private Timer               sequenceTimer       = new Timer();
        	
	// Use this for initialization
	void Start() 
	{
		ResetForNewScenario();        
	}
	// Update is called once per frame
	void Update() 
	{        
	    // The sequence step runs before the abort check, so a click in the same frame overrides
	    // the step just taken.
	    UpdateSequence();
		ControlAbort();
	}
	
	// reset the panel: disable all objects	
	public void ResetForNewScenario()
	{
		// Besides hiding the panel, a missing HighscoreHandler or assigner here also fires the
		// done callback.
		GetNecessaryVariables();		
		if( assigner != null )
			assigner.panel.SetActiveRecursively( false );		
	}
	// start the animation if it isnt playing already
	// please use ResetForNewScenario() before
	public void StartAnimation()
	{
		if( isAnimating ) return;
		
		   isAnimating = true;
		currentSequence        = 0;
		currentItem            = 0;
		// Runs after isAnimating is set, so a missing reference can clear it again and fire the
		// callback.
		GetNecessaryVariables();
	}
	// allow to skip the animation. the user rather wants to see the results as early as possible
	private void ControlAbort()
	{
		if( isAnimating == false ) return;
		// Only sequences 1 to 5 can be skipped; skipping lands on 6, so the new-record step still
		// runs.
		if( currentSequence <= 0 || currentSequence >= 6 ) return;
		
		// perform all that significant items set active etc within dedicated functions. just fiddle all active and finish animation states
		if( Input.GetMouseButtonDown( 0 ) )
		{
			HighscoreHandler highscoreHandler = FindObjectOfType( typeof( HighscoreHandler ) ) as HighscoreHandler;
	
			
			// The label jumps to the full scenario total, because the additions of sequence 5 will
			// not run.
			if( highscoreHandler != null )
				assigner.totalscoreItem.text = string.Empty + storyState.GetScoreAsDisplayed( Mathf.RoundToInt( highscoreHandler.highscore.GetTotalScenarioscore() ) );
			
			// Level rows are activated and posed at the last frame of their append clip. Bonus
			// rows are shown only when their rounded bonus is above zero, and are posed at the end
			// of their fade-in clip. Sample applies each pose at once.
			for( int i=0; i<assigner.levelItems.Length+2; i++ )
			{
				if( i < assigner.levelItems.Length )
				{
					assigner.levelItems[i].SetActiveRecursively( true );
				    GameObject   item      = assigner.levelItems[i];
				    UnityEngine.Animation animation = GetItemAni( item, assigner.levelItemAppendAniName );
					
				    foreach( AnimationState state in animation ) state.normalizedTime = 1.0f;
				    animation.Sample();
				}
				else
				{
					UnityEngine.Animation animation = null;
					
					int bonusScore = 0;
					if(			i == assigner.levelItems.Length )     bonusScore = Mathf.RoundToInt( highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allBags ) );
					else if(    i == assigner.levelItems.Length+1 )   bonusScore = Mathf.RoundToInt( highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allSouvenirs ) );
					
					if( bonusScore > 0 )
					{
					    if( 	i == assigner.levelItems.Length )     assigner.bonusItems[0].SetActiveRecursively( true );
					    else if(    i == assigner.levelItems.Length+1 )   assigner.bonusItems[1].SetActiveRecursively( true );

					    if(     i == assigner.levelItems.Length )     animation = GetItemAni( assigner.bonusAllBagsItem,      assigner.bonusItemFadeInAniName );
					    else if(    i == assigner.levelItems.Length+1 )   animation = GetItemAni( assigner.bonusAllSouvenirsItem, assigner.bonusItemFadeInAniName );

					    foreach( AnimationState state in animation ) state.normalizedTime = 1.0f;
					    animation.Sample();
					}
				}
			}
			
			// Continues at the new-record check, with its timer counted from the click.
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
			// Runs once: hides the rows and buttons, zeroes the total, fills the titles, level
			// scores and bonus texts, restarts the panel fade-in and picks the cashing row.
			case 0  :
			          // various initialisation
					  assigner.panel.SetActiveRecursively( true );
					  SetItemActivity( false );
					  SetButtonActivity( false );
					  currentTotalscore              = 0;
					  assigner.totalscoreItem.text   = string.Empty + 0.0f;
					  assigner.scenarioTitle.text    = LocaHandler.GetText( scenarioNames[highscoreHandler.highscore.GetScenarioNumber()-1] );
					  for( int i=0; i<assigner.levelItems.Length; i++ )
					  {
						   // Each row's labels come from its ScenarioscoreItemAssigner, and the
						   // row index is passed to GetTotalLevelscore as the level index.
						   ScenarioscoreItemAssigner item = assigner.levelItems[i].GetComponent<ScenarioscoreItemAssigner>();
						   
						   item.levelscore.text = storyState.GetScoreAsDisplayed( Mathf.RoundToInt( highscoreHandler.highscore.GetTotalLevelscore( i ) ) );
						   item.levelTitle.text = LocaHandler.GetText( levelNames[i] );
					  }
					  int allbag = Mathf.RoundToInt( highscoreHandler.highscore.GetScenarioBonusscore(  Highscore.ScenarioScoreKind.allBags ) );
					  int allsouv = Mathf.RoundToInt( highscoreHandler.highscore.GetScenarioBonusscore(  Highscore.ScenarioScoreKind.allSouvenirs ) );
					  
					  // Bonus texts are filled even when they are zero; such rows are later
					  // skipped and stay hidden.
					  GetItemText( assigner.bonusAllBagsItem      ).text = storyState.GetScoreAsDisplayed( allbag );
					  GetItemText( assigner.bonusAllSouvenirsItem ).text = storyState.GetScoreAsDisplayed( allsouv );
					  
					  // Stopping first makes the fade-in start over even if it was still playing.
					  assigner.panelFadeInAni.Stop();
					  assigner.panelFadeInAni.Play();
					  // determine the last item which have a score higher than zero
					  for( int i=assigner.levelItems.Length+1; i>=0; i-- )
					  {					      
					      // The search runs from the all-souvenirs row down to level 0: with three
					      // levels, all-souvenirs 0 and all-bags 500 give cashingItem 3. If every
					      // row is 0, cashingItem keeps its previous value.
					      float value = 0;
					      if(       i == assigner.levelItems.Length )  value = highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allBags );
					      else if(  i == assigner.levelItems.Length+1) value = highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allSouvenirs );
						  else value = highscoreHandler.highscore.GetTotalLevelscore( i );
						  
						  if( value > 0.0f )
						  {
					          cashingItem = i;						      
						      break;
						  }
					  }					  					  
					  GoToNextSequence();
			          break;
			// Waits until the panel fade-in clip has finished.
			case 1  :
			          if( assigner.panelFadeInAni.isPlaying == false )
					      GoToNextSequence();
			          break;
			case 2  :
			          if( sequenceTimer.GetTotalTime() >= times.afterPanelAni )
					      GoToNextSequence();
			          break;
			// Fades in one row each time scoreItems elapses: level rows with the HighScoreIn
			// sound, bonus rows with FinalScoreIn.
			case 3  :
			          // A bonus row with nothing to award is advanced past before the timed check.
			          if( currentItem>=assigner.levelItems.Length )
					  {
					      float bonusScore = 0;
					      if(       currentItem == assigner.levelItems.Length)   bonusScore = highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allBags );
					      else if(  currentItem == assigner.levelItems.Length+1) bonusScore = highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allSouvenirs );
					  
					      if( bonusScore <= 0.0f )
					      {
						       GoToNextItem();            
						  }
					  }

					  if( sequenceTimer.GetTotalTime() >= times.scoreItems )
			          {			              					  
					      SetItemActivity( true, currentItem );
						  
						  if( currentItem<assigner.levelItems.Length )
						  {
						      GameObject   item      = assigner.levelItems[currentItem];
						      UnityEngine.Animation animation = GetItemAni( item, assigner.levelItemFadeInAniName );
							  animation.Play( assigner.levelItemFadeInAniName );
							  SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.HighScoreIn );
						  }
						  else
						  {
 					          UnityEngine.Animation animation = null;
					          
					          int bonusScore =0;
					          if(     currentItem == assigner.levelItems.Length )   bonusScore = Mathf.RoundToInt( highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allBags ) );
					          else if(    currentItem == assigner.levelItems.Length+1 ) bonusScore = Mathf.RoundToInt( highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allSouvenirs ) );
					
					          if(     currentItem == assigner.levelItems.Length )   animation        = GetItemAni( assigner.bonusAllBagsItem,      assigner.bonusItemFadeInAniName );
					          else if(    currentItem == assigner.levelItems.Length +1) animation   = GetItemAni( assigner.bonusAllSouvenirsItem, assigner.bonusItemFadeInAniName );
					
     					      // The bonus clip plays only for a positive rounded bonus.
     					      if( bonusScore>0 )  animation.Play( assigner.bonusItemFadeInAniName );						  
							  SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.FinalScoreIn );
						  }
				
						  GoToNextItem();
					  }					  					  
			          break;
			case 4  :
			          if( sequenceTimer.GetTotalTime() >= times.beforeItemAppend )
					      GoToNextSequence();
			          break;
			// Adds the rows into the total in the same order; bonus rows that round to zero are
			// advanced past first.
			case 5  : 
					  if( currentItem>=assigner.levelItems.Length )
					  {
					      int bonusScore = 0;
					      if(     currentItem == assigner.levelItems.Length)    bonusScore = Mathf.RoundToInt( highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allBags ) );
					      else if(currentItem == assigner.levelItems.Length+1 ) bonusScore = Mathf.RoundToInt( highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allSouvenirs ) );
					      if( bonusScore <= 0 )
					      {
					          GoToNextItem();
					      }
					  }
			          if( sequenceTimer.GetTotalTime() >= times.scoreItemsAppend )
					  {	
					      float value = 0;
						  // A level row plays its append clip and contributes its level total; a
						  // bonus row plays its append clip only when its value is positive.
						  if( currentItem<assigner.levelItems.Length )
						  {
						      GameObject   item      = assigner.levelItems[currentItem];
						      UnityEngine.Animation animation = GetItemAni( item, assigner.levelItemAppendAniName );
							  animation.Play( assigner.levelItemAppendAniName );
							  value = highscoreHandler.highscore.GetTotalLevelscore( currentItem );
						  }
					      else
						  {		 			              
					          UnityEngine.Animation animation = null;
					          
					          if(     currentItem == assigner.levelItems.Length )   animation        = GetItemAni( assigner.bonusAllBagsItem,      assigner.bonusItemAppendAniName );
					          else if(    currentItem == assigner.levelItems.Length+1 ) animation   = GetItemAni( assigner.bonusAllSouvenirsItem, assigner.bonusItemAppendAniName );
					
					          if(     currentItem == assigner.levelItems.Length )   value = highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allBags );
					          else if(  currentItem == assigner.levelItems.Length+1 )  value = highscoreHandler.highscore.GetScenarioBonusscore( Highscore.ScenarioScoreKind.allSouvenirs );
					
     					      if( value > 0.0f )  animation.Play( assigner.bonusItemAppendAniName );
						  }
						  
						   // The cashing row gets the FinalScore sound; every other row gets
						   // HighScore.
						   if( currentItem == cashingItem ) 
						         SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.FinalScore );
					       else  SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.HighScore );
						  
						  // Every row, bonuses included, is added; nothing here multiplies the
						  // total.
						  currentTotalscore += value;
					      assigner.totalscoreItem.text = storyState.GetScoreAsDisplayed( Mathf.RoundToInt( currentTotalscore ) );

						  // The total-score pulse plays only when the row contributed something.
						  if( value > 0.0f )
						  {
						       assigner.totalScoreAni.animation.Stop();
						       assigner.totalScoreAni.animation.Play();
						  }	
						  
						  GoToNextItem();
					  }	
			          break;
			case 6  :
			          // Checked on entering sequence 6. With a record it shows the gain, plays the
			          // record clip, particles and sound, and sequence 7 then waits
			          // afterNewRecord.
			          if( scenarioscoreHasImproved )
					  {
					      StoryState state = FindObjectOfType( typeof( StoryState ) ) as StoryState;
					      if( state != null )
						      assigner.newRecordLabel.text = "+ " + state.GetScoreAsDisplayed( improvedScenarioscore );
					      assigner.newRecordAni.Play();
					      assigner.newRecordPS .Play();
					      SoundsCollection.PlaySoundFxStatic( SoundsCollection.SoundType.NewRecord );
					      GoToNextSequence();
					  }
					  else
					  {
					      // This increment plus the one in GoToNextSequence moves from 6 straight
					      // to 8.
					      currentSequence++; // skip 7
					      GoToNextSequence();
					  }
			          break;
			case 7  :
			          if( sequenceTimer.GetTotalTime() >= times.afterNewRecord )
					      GoToNextSequence();
					  break;
			// After afterAppend, activates and animates the buttons, leaving button 1 hidden when
			// the scenario number is 4. Then the callback fires and isAnimating clears.
			case 8  :
			          if( sequenceTimer.GetTotalTime() >= times.afterAppend )
					  {				  
					      for( int i=0; i<assigner.buttons.Length; i++ )
					      {
					          if( i == 1 && highscoreHandler.highscore.GetScenarioNumber() == 4 )
					              continue;
						      
						      SetButtonActivity( true, i );
						      
					          UnityEngine.Animation  animation = assigner.buttons[i].animation;
						      if( animation != null )
						          animation.Play();
					  }
					  
				      OnAnimationDone();
					  }
				      break;
		}
	}
	
	// jump to the next item within the current sequence
	private void GoToNextItem()
	{
		// Leaves the row pass after levelItems.Length+2 rows, which is 5 with three levels.
		currentItem++;
		sequenceTimer.Restart();
		if( currentItem >= assigner.levelItems.Length+2)
		    GoToNextSequence();		
	}
	// jump to the next frame
	private void GoToNextSequence()
	{
		// Resetting currentItem makes the next row pass start from row 0.
		sequenceTimer.Restart();
		currentItem    = 0;
		currentSequence ++;		
	}
		
	// get necessary variables, if they are null and display this animation
	private void GetNecessaryVariables()
	{
	    // When HighscoreHandler or the assigner is missing, the done callback still fires, so its
	    // receiver is not left waiting.
	    assigner					    = FindObjectOfType( typeof( ScenarioscoreAssigner ) ) as ScenarioscoreAssigner;
		highscoreHandler			    = FindObjectOfType( typeof( HighscoreHandler )   ) as HighscoreHandler;
		storyState					    = FindObjectOfType( typeof( StoryState )         ) as StoryState;
		if( highscoreHandler == null ||
		    assigner         == null   )
		{
			isAnimating = false;
			OnAnimationDone();
			Debug.LogWarning( "ScenarioscoreDisplayer.GetNecessaryVariables(): HighscoreHandler or ScenarioscoreAssigner don't found. Animation will not play." );
			return;
		}
	}	
	// animation done: call the gameobject with the callback function
	private void OnAnimationDone()
	{
		// With DontRequireReceiver, SendMessage raises no error if the receiver has no method
		// called functionName.
		isAnimating = false;
		
		if( onDoneReceiver != null )
		    onDoneReceiver.SendMessage( functionName, null, SendMessageOptions.DontRequireReceiver );
	}
	
	/// <summary>
	/// Returns the item's own Animation without checking clipName; otherwise it returns the first
	/// descendant whose Animation holds the clip, or null.
	/// </summary>
	private UnityEngine.Animation GetItemAni( GameObject item, string clipName )
	{
		if( item.animation != null )
			return item.animation;
	    
		GameObject[] childs = Global.GetDeepChilds( item );
		
		foreach( GameObject child in childs )
			if( child.animation       != null &&
				child.animation.GetClip( clipName ) != null )
				return child.animation;   
		
		return null;
	}
	/// <summary>
	/// Uses the item's own UILabel first, then the first descendant that has one, else null.
	/// </summary>
	private UILabel GetItemText( GameObject item )
	{
		UILabel text = item.GetComponent<UILabel>();
		
		if( text != null )
			return text;
		
	    GameObject [] childs = Global.GetDeepChilds( item );
		foreach( GameObject child in childs )
		{
			UILabel childText = child.GetComponent<UILabel>();
			if( childText != null )
				return childText;
		}
		
		return null;
	}	
	/// <summary>
	/// A negative index toggles every level and bonus row. An index of levelItems.Length or more
	/// maps to bonusItems[index - levelItems.Length], so row 4 with three levels toggles
	/// bonusItems[1].
	/// </summary>
	private void SetItemActivity( bool active, int queueIndex = -1 )
	{
	    if( queueIndex < 0 )
		{
			for( int i=0; i<assigner.levelItems.Length; i++ )		
		            assigner.levelItems[i].SetActiveRecursively( active );		
	    	for( int i=0; i<assigner.bonusItems.Length; i++ )
		            assigner.bonusItems [i].SetActiveRecursively( active );
		}
		else if( queueIndex < assigner.levelItems.Length )
		    assigner.levelItems [queueIndex            ].SetActiveRecursively( active );
		else if( queueIndex >= assigner.levelItems.Length )
		    assigner.bonusItems [queueIndex-assigner.levelItems.Length].SetActiveRecursively( active );
	}
	/// <summary>
	/// A negative index toggles every button; any other index toggles only that button.
	/// </summary>
	private void SetButtonActivity( bool active, int queueIndex = -1 )
	{
	    if( queueIndex < 0 )
		{
			for( int i=0; i<assigner.buttons.Length; i++ )		
				assigner.buttons[i].SetActiveRecursively( active );				
		}
		else
		    assigner.buttons [queueIndex].SetActiveRecursively( active );		
	}
		
	/// <summary>
	/// Serializable so the delays can be edited in the Inspector; afterNewRecord is the wait in
	/// sequence 7 after the record effect starts.
	/// </summary>
	[System.Serializable]
	public class Times
	{
		public float scoreItems                    = 0.75f;		
		public float scoreItemsAppend              = 0.5f;
		public float afterPanelAni                 = 0.5f;	
		public float beforeItemAppend              = 1.0f;
		public float afterAppend                   = 2.0f;
		public float afterNewRecord                = 2.0f;
	}
}

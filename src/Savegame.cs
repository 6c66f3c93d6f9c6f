/*
 * Serializable snapshot of four scenario states, the options and achievement items.
 */
using System;

[Serializable]
public class Savegame
{
    public StoryState.ScenarioState[] scenarioStates = new StoryState.ScenarioState[4];
    public OptionState.Options options = new OptionState.Options();
    public AchievmentState.Item[] achievmentStates;
}

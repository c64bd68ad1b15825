/*
 * Appends remaining-progress text to each label for the current mission group. It refreshes on
 * enable and on every frame, and first strips any earlier suffix so text doesn't pile up. The
 * progress format string is fetched translated in OnEnable, so it must be loaded before
 * updateMissionTexts formats with it. Label i shows the i-th mission of the group, so
 * missionLabels needs at least as many entries as the group has missions.
 */
using System;
using System.Globalization;
using UnityEngine;

public class MenuGameplayMissionUpdater : MonoBehaviour 
{
	[SerializeField]
	private UILabel[] missionLabels;
	[SerializeField]
	private bool showOneRaceMissions;

	private string progressText;

	private void Start()
	{
		Missions.Instance.OnMissionCompleted += new Missions.MissionCompletedEventHandler(OnMissionFinished);
		Missions.Instance.OnMissionGroupCompleted += new Missions.MissionGroupCompletedEventHandler(OnMissionGroupFinished);
	}

	private void OnDestroy()
	{
		// The missions may be gone first when the whole scene closes.
		if (Missions.instance == null)
			return;
		Missions.instance.OnMissionCompleted -= new Missions.MissionCompletedEventHandler(OnMissionFinished);
		Missions.instance.OnMissionGroupCompleted -= new Missions.MissionGroupCompletedEventHandler(OnMissionGroupFinished);
	}

	private void OnEnable()
	{
		progressText = Missions.instance.GetLanguageSource().GetTermTranslation( "TEXTOS/MISSION_PROGRESS" );
		updateMissionTexts();
	}

	public void OnMissionFinished( int missionIndex )
	{
	}
	
	public void OnMissionGroupFinished()
	{
	}

	private void Update()
	{
		updateMissionTexts();
	}

	private void updateMissionTexts()
	{
		if( Missions.Instance.AllMissionsDone() )
			return;

		int first = Missions.Instance.GetFirstMissionInGroup();
		
		for( int i = 0; i < Missions.Instance.GetNumMissionsInGroup(); ++i )
		{
			int missionIndex = first + i;
			int objective = Missions.Instance.GetMissionObjective( missionIndex );
			float progress = Missions.Instance.GetMissionProgress( missionIndex );

			// Stripping happens before the skip checks, so a skipped mission loses any earlier
			// suffix.
			removePregressTextFrom( i );

			if( Missions.Instance.IsOneRaceMission( missionIndex ) && !showOneRaceMissions )
				continue;
			
			//NOT show the pregress of Mission who have only one task
			if( Missions.Instance.IsOneActionMission(missionIndex) )
				continue;
			
			//NOT show the progress when the mission is already done
			if( Missions.Instance.IsMissionDone( missionIndex ) )
				continue;
			
			//don't show progress on missions that are not cumulative.
			if( objective <= 1 )
				continue;
			
			UILabel labelText = missionLabels[i];
			// Remaining is objective minus progress, with a dot as thousands separator: objective
			// 1500 and progress 200 give "1,300", then "1.300".
			labelText.text += ": " + string.Format( progressText, (objective-progress).ToString("#,#", CultureInfo.InvariantCulture ).Replace( ",", "." ) );
		}
	}

	private void removePregressTextFrom( int missionLabelIndex )
	{
		// Cuts from the first colon onward, so a base label with its own colon would be cut there
		// too.
		int pos = missionLabels[missionLabelIndex].text.IndexOf(":");
		if( pos >= 0 )
			missionLabels[missionLabelIndex].text = missionLabels[missionLabelIndex].text.Remove(pos);
	}
}

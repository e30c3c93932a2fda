/*
 * Counts a mission timer down once per second into a label, turns it red under ten seconds and,
 * once the count passes zero, asks TutorialManager to start the police attack.
 */
using UnityEngine;
using System;

public class Mission01_Timer : MonoBehaviour 
{
	public UILabel timerLabel;
	public int numberOfSeconds;
	float startTime;
	bool timerEnded;
	
	void Start () 
	{
		timerLabel.text = FormatCounterString(numberOfSeconds);
		startTime = Time.time;
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Time.time - startTime > 1f)
		{
			numberOfSeconds--;
			
			if( numberOfSeconds < 10 ) // then it's red
			{   timerLabel.color = Color.red;   }
			
			if(numberOfSeconds > 0)
			{
				timerLabel.text = FormatCounterString(numberOfSeconds);				
				startTime = Time.time;
			}
			else
			{
				timerLabel.text = "00:00";
			}
			
			// At zero startTime is not reset, so a later frame takes the count to -1 and starts
			// the attack; timerEnded keeps that to a single call.
			if( numberOfSeconds < 0 && !timerEnded)
			{   
				TutorialManager.Instance.StartPoliceAttack(this.gameObject);
				timerEnded = true;
			}
		}
	}
	
	/// <summary>
	/// FromSeconds(65) gives 1 minute 5 seconds, shown as "01:05"; hours are dropped, so 3600 shows
	/// "00:00".
	/// </summary>
	string FormatCounterString( double seconds ) 
	{	
		string result;
		
		TimeSpan t = TimeSpan.FromSeconds( seconds );
		 result = string.Format("{0:D2}:{1:D2}",t.Minutes,t.Seconds); 	 
		return result;
	}
	
}

using UnityEngine;

/// <summary>
/// Drives a timed chain of gems. Each frame it shows only the gem after the last collected one, and
/// restarts the whole chain if that gem's timer runs out. Once every gem is collected, it shows the
/// star and stops updating.
/// </summary>
public class FlapperRaceCourse : MonoBehaviour 
{
	public FlapperRacingGem[] gems;
	public FlapperStar star;
	public int raceNumber;

	bool collectedAllGems = false;

	// Update is called once per frame
	void Update () 
	{
		if(!collectedAllGems)
		{
			int ind = 0;
			// totalGems starts at 1 for gem 0; the loop counts collected gems from index 1.
			int totalGems = 1;

			// With gem 0 collected and gem 1 not, gem 1 is shown and activated, ind becomes 1, and
			// gem 2 onward are hidden.
			for(int i = 1; i < gems.Length; i++)
			{
				if(gems[i-1].got && !gems[i].got)
				{
					gems[i].Show(true);
					ind = i;
				}
				else
				{
					gems[i].Show(false);
				}

				if(gems[i].got)
				{
					totalGems++;
				}
			}

			if(ind > 0)
			{
				gems[0].Show(false);
			}

			// ind stays 0 when no gem follows a collected one, so gem 0's timer is checked; gems
			// must hold at least one entry.
			if(gems[ind].timer <= 0)
			{
				for(int j = 0; j < gems.Length; j++)
				{
					GlobalLogger.logger.Log(string.Format("Race {0}: Time ran out on gem {1}", raceNumber, ind));

					gems[j].Reset();
				}			
				gems[0].Show(true);
				gems[0].active = true;
			}

			if(totalGems == gems.Length)
			{
				GlobalLogger.logger.Log(string.Format("Race {0}: Got all the gems!", raceNumber));

				star.Show();
				collectedAllGems = true;
			}
		}
	}
}

/*
 * Scores one player by multiplying a count per achievement by a fixed point value, and keeps a
 * running list of scores from finished games. Counts exist twice: as named fields and in
 * achievementMultipliers, which is the copy that scoring and saving read. RefreshArray copies the
 * fields into the array, and RefreshArrayInverse copies the array back into the fields.
 */
using System.Collections.Generic;

[System.Serializable]
public class ScoresData
{
	public enum PlayerAchievement
    {
		JourneyComplete,
		JourneyCards,
		TK,
		Security01,
		Security02,
		SafeJourney,
		Block,
		DelayedAction
    }

	/// <summary>
	/// Points per achievement, in PlayerAchievement order. Example: TK = 2 gives 2 * 300 = 600,
	/// while JourneyCards is weighted 1 per card.
	/// </summary>
	public static int[] achievementsScores = new int[] {400, 1, 300, 100, 300, 300, 500, 300};
	/// <summary>
	/// Must hold eight entries, in enum order, to line up with achievementsScores.
	/// </summary>
	public int[] achievementMultipliers = new int[8];

	public int JourneyComplete;
	public int JourneyCards;
	public int TK;
	public int Security01;
	public int Security02;
	public int SafeJourney;
	public int Block;
	public int DelayedAction;

	public List<int> cumulativeScores = new List<int>();

	public ScoresData()
    {

    }

	/// <summary>
	/// Call this after changing the named fields; GetScoreCurrentGame reads only the array, so
	/// without it scores use stale counts.
	/// </summary>
	public void RefreshArray()
    {
		achievementMultipliers[(int)PlayerAchievement.JourneyComplete] = JourneyComplete;
		achievementMultipliers[(int)PlayerAchievement.JourneyCards] = JourneyCards;
		achievementMultipliers[(int)PlayerAchievement.TK] = TK;
		achievementMultipliers[(int)PlayerAchievement.Security01] = Security01;
		achievementMultipliers[(int)PlayerAchievement.Security02] = Security02;
		achievementMultipliers[(int)PlayerAchievement.SafeJourney] = SafeJourney;
		achievementMultipliers[(int)PlayerAchievement.Block] = Block;
		achievementMultipliers[(int)PlayerAchievement.DelayedAction] = DelayedAction;
    }

	public void RefreshArrayInverse()
	{
		JourneyComplete = achievementMultipliers[(int)PlayerAchievement.JourneyComplete];
		JourneyCards = achievementMultipliers[(int)PlayerAchievement.JourneyCards];
		TK = achievementMultipliers[(int)PlayerAchievement.TK];
		Security01 = achievementMultipliers[(int)PlayerAchievement.Security01];
		Security02 = achievementMultipliers[(int)PlayerAchievement.Security02];
		SafeJourney = achievementMultipliers[(int)PlayerAchievement.SafeJourney];
		Block = achievementMultipliers[(int)PlayerAchievement.Block];
		DelayedAction = achievementMultipliers[(int)PlayerAchievement.DelayedAction];
	}

	public void Reset()
    {
		JourneyComplete = 0;
		JourneyCards = 0;
		TK = 0;
		Security01 = 0;
		Security02 = 0;
		SafeJourney = 0;
		Block = 0;
		DelayedAction = 0;
		RefreshArray();
    }

	public int GetScoreAll()
    {
		return GetCumulativeScore() + GetScoreCurrentGame();
	}

	public int GetScoreCurrentGame()
    {
		int currentScore = 0;

		for (int i = 0; i < achievementMultipliers.Length; i++)
        {
			currentScore += GetParticularScore (i);
        }

		return currentScore;
    }

	/// <summary>
	/// An index past the array end returns 0 instead of throwing.
	/// </summary>
	public int GetParticularScore (int index)
    {
		if (index < achievementMultipliers.Length)
		{
			return achievementMultipliers [index] * achievementsScores [index];
		}

		return 0;
    }

	public int GetCumulativeScore ()
    {
		//Si es una partida guardada, hay que recuperar las últimas jugadas previas a la quedada de la app
		int result = 0;

		if (cumulativeScores.Count > 0)
		{
			foreach (int cumScore in cumulativeScores)
			{
				result += cumScore;
			}
		}

		return result;
    }

	/// <summary>
	/// The finished game's score is appended before Reset zeroes the counts, so GetScoreAll still
	/// includes it afterwards.
	/// </summary>
	public void SaveCurrentScoreAndReset()
    {
		//Guardo el score parcial para el global de la partida en curso
		int currentScore = GetScoreCurrentGame();
		cumulativeScores.Add (currentScore);

		//La partida terminó, todo se resetea
		Reset ();
    }

	/// <summary>
	/// Writes only the eight counts as "n_n_n_n_n_n_n_n", after refreshing the array from the
	/// fields; cumulativeScores is not part of this string.
	/// </summary>
	public string ToSaveString()
    {
		RefreshArray ();

		string saveStr = string.Empty;

		foreach (int arrayData in achievementMultipliers)
        {
			saveStr += arrayData + "_";
        }

		saveStr = saveStr.Remove(saveStr.Length - 1, 1);

		return saveStr;

	}

	/// <summary>
	/// Expects at least eight '_'-separated integers. It fills the array first, then copies the
	/// values back into the named fields.
	/// </summary>
	public void LoadFromString(string data)
    {
		
		string[] split = data.Split(new char[] {'_'});

		for (int i = 0; i < achievementMultipliers.Length; i++)
        {
			achievementMultipliers[i] = int.Parse(split [i]);
        }

		RefreshArrayInverse ();

    }
}

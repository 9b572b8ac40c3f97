/*
 * Holds star, finish and score progress for every stage of every world, with eight stages per
 * world, and persists it as one string in PlayerPrefs. Start builds the grid and then calls Load,
 * so any data already saved overwrites the fresh states. The public lookups take 1-based theme and
 * stage numbers.
 */
using UnityEngine;
using System.Text;

//-------------------------------------------------------------------------------------------------
public class StageMemory : MonoBehaviour {

	private const int NUM_STAGES = 8;

	/// <summary>
	/// Indexed [world][stage], both zero-based, with NUM_STAGES entries per world.
	/// </summary>
	private StageState[][] stageStates;
	
	void Start () {
		stageStates = CreateStageStates(WorldManager.NUM_WORLDS, NUM_STAGES);
		Load();
	}
	
	void Update () {
	}

	//---------------------------------------------------------------------------------------------
	private StageState[][] CreateStageStates(int sets, int stages) {
		StageState[][] states = new StageState[sets][];
		for (int i = 0; i < states.GetLength(0); i++) {
			states[i] = new StageState[stages];
			for (int j = 0; j < states[i].GetLength(0); j++) {
				states[i][j] = new StageState();
			}
		}

		return states;
	}

	//---------------------------------------------------------------------------------------------
	public int GetPoints(int theme) {
		// Adds up the scores of all stages in the theme.
		StageState[] states = GetTheme(theme);
		int sum = 0;
		for (int i = 0; i < states.Length; ++i) {
			sum += states[i].GetScore();
		}

		return sum;
	}

	//---------------------------------------------------------------------------------------------
	public bool IsThemeFinished(int theme) {
		StageState[] states = GetTheme(theme);
		return IsThemeFinished(states);
	}

	//---------------------------------------------------------------------------------------------
	public bool IsThemeFinished(StageState[] states) {
		for (int i = 0; i < states.Length; i++) {
			if (!states[i].IsFinished()) {
				return false;
			}
		}
		
		return true;
	}
	
	//---------------------------------------------------------------------------------------------
	public bool IsThemeAwarded(int theme) {
		StageState[] states = GetTheme(theme);
		return IsThemeAwarded(states);
	}

	//---------------------------------------------------------------------------------------------
	public bool IsThemeAwarded(StageState[] states) {
		for (int i = 0; i < states.Length; i++) {
			// A theme counts as awarded only when every stage has exactly NUM_STARS stars.
			if (states[i].GetStarsNum() != StageState.NUM_STARS) {
				return false;
			}
		}

		return true;
	}

	//---------------------------------------------------------------------------------------------
	public void Save() {
		Debug.Log("Save StageMemory");
		StringBuilder output = new StringBuilder();
		for (int i = 0; i < stageStates.GetLength(0); i++) {
			// Every row has the same length because CreateStageStates builds them all alike, so
			// row 0's length serves for all.
			for (int j = 0; j < stageStates[0].Length; j++) {
				StageState s = stageStates[i][j];
				output.Append(s.BuildToString());
			}
		}

		PlayerPrefs.SetString("2", output.ToString());
	}

	//---------------------------------------------------------------------------------------------
	public void Load() {
		Debug.Log("Load StageMemory");
		string saved = PlayerPrefs.GetString("2");
		string[] input = saved.Split(';');
		int numValues = 5;
		int onStage = 0;
		// Reads five fields per stage and skips the last piece of the split. An empty saved string
		// splits into one piece, so nothing is loaded. Two saved stages with a trailing ';' give
		// 11 pieces, read at i = 0 and i = 5.
		for (int i = 0; i < input.Length - 1; i += numValues) {
			string finished = input[i+0];
			string lifeStar = input[i+1];
			string timeStar = input[i+2];
			string diamondStar = input[i+3];
			string score = input[i+4];
			// Stages are filled in save order; for example, onStage 9 maps to world index 1 and
			// stage index 1.
			StageState s = stageStates[onStage / NUM_STAGES][onStage % NUM_STAGES];
			s.BuildFromString(finished, lifeStar, timeStar, diamondStar, score);
			onStage++;
		}
	}
	
	//---------------------------------------------------------------------------------------------
	public StageState GetStage(int theme, int stage) {
		// Converts from 1-based numbers, so theme 1, stage 1 is stageStates[0][0].
		return stageStates[theme - 1][stage - 1];
	}
	
	//---------------------------------------------------------------------------------------------
	public StageState[] GetTheme(int theme) {
		return stageStates[theme - 1];
	}
}

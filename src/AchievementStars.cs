/*
 * Queues achievement popups and shows them one at a time. showAchivement appends a star count and
 * type to two parallel lists, and FixedUpdate takes the oldest pair once no popup is running.
 * showAchiv fills the text meshes and plays a sound, then FixedUpdate raises, holds and lowers the
 * object over 250 steps before the next popup can start.
 */
using UnityEngine;
using System.Collections;

public class AchievementStars : MonoBehaviour {
	
	private bool showStars;
	private int transformCount; 	
	
	private tk2dTextMesh textMesh;
	private tk2dTextMesh achivementName;
	private tk2dTextMesh achivementDescription;
	
	private ArrayList starsListNum;
	private ArrayList starsListType;

	void Start () {

		starsListNum  = new ArrayList();
		starsListType = new ArrayList();
	}
	
	public void showAchivement(int numberOfStars, AchievementType type){
		
		Debug.Log("showAchivement " + numberOfStars);
		
		// Both lists must stay in step, and Start must have created them before this is called.
		starsListNum.Add(numberOfStars);
		starsListType.Add(type);
	}
	
	private void showAchiv(int numberOfStars, AchievementType type) {
		showStars = true;
		transformCount = 0;
		
		textMesh = transform.gameObject.GetComponent<tk2dTextMesh>();
		textMesh.text = "+" + numberOfStars;
		textMesh.Commit();		
		
		
		achivementName = transform.FindChild("AchivementName").gameObject.GetComponent<tk2dTextMesh>();
		// Texts come in pairs per type, name at 159 + 2 * type and description right after, so
		// type 1 reads entries 161 and 162.
		achivementName.text = LanguageManager.Instance.Text[159 + 2 * (int)type];
		achivementName.Commit();		
		
		
		achivementDescription = transform.FindChild("AchivementDescription").gameObject.GetComponent<tk2dTextMesh>();
		achivementDescription.text = LanguageManager.Instance.Text[160 + 2 * (int)type];
		achivementDescription.Commit();		
		
		SoundManager.Instance.PlaySound("Achievement", 0.6f);
	}

	// Update is called once per frame
	void Update() {
		
	}
	
	void FixedUpdate() {
		
		if(starsListNum.Count > 0 && !showStars){
			showAchiv((int)starsListNum[0], (AchievementType)starsListType[0]);
			starsListNum.RemoveAt(0);
			starsListType.RemoveAt(0);
		}
		
		
		// At fixed steps, 50 steps rise 1.5 units each (75 up), 150 hold, and 50 fall, ending
		// where it started.
		if(showStars && transformCount < 250){
			transformCount++;
			
			if(transformCount <= 50){
				transform.Translate(new Vector3(0, 1.5f, 0));
			}else if(transformCount > 200){
				
				
				transform.Translate(new Vector3(0, -1.5f, 0));
			}
			
		}else if (transformCount >= 250){
			showStars = false;
		}
	}
}

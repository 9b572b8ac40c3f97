using UnityEngine;



public class PreloadBehaviour : MonoBehaviour
{
    
    // Start is called before the first frame update
  void Start()
  {
     // scn_menu must be in the build settings. Loading it replaces this scene on the first frame.
     Application.LoadLevel("scn_menu");
  }
  
  // Update is called once per frame
   void Update()
   {
      
   }

}

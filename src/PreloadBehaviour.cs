using UnityEngine;



public class PreloadBehaviour : MonoBehaviour
{
    
    // Start is called before the first frame update
  void Start()
  {
     // scn_menu must be in the build settings. The Loader shows its screen while it replaces this scene.
     Loader.Instance.LoadScene("scn_menu");
  }
  
  // Update is called once per frame
   void Update()
   {
      
   }

}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Touch skill button. On Android it sets IsCalled for the skill code to read; skills 2 and 3 are
/// hidden there.
/// </summary>
public class PlayerButton : MonoBehaviour
{
    public float skillId;
    
    private bool isCalled;

    public bool IsCalled
    {
        get{return isCalled;}
        set
        {
            isCalled=value;
        }
    }
    
    // Start is called before the first frame update
    void Start()
    {
        // Hide the skills buttons 2 and 3 on Android
        if(Application.platform == RuntimePlatform.Android)
        {   
            // skillId is a float, so only exactly 2 or 3 match.
            if(skillId == 2f)
            {
                this.gameObject.SetActive(false);
            }
            if(skillId == 3f)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    // Parameter in order to know if the ability of player is called (just for Android case)
    public void activateSkill()
    {
        if(Application.platform == RuntimePlatform.Android)
        {   
            // Only set on Android; Player clears it once it has read it.
            isCalled=true;
        }
    }
}

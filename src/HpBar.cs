/*
 * Draws a health bar whose width is hp as a share of maxHp, scaled to barMaxValue. Every frame it
 * pins its world rotation to hpBarRotation so it does not turn with its parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour {

    public Vector3 hpBarRotation;
    public Image hpBar;
    public float barMaxValue = 100f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        transform.eulerAngles = hpBarRotation;
	}

    public void UpdateHpBar(float maxHp, float currentHp)
    {
        // Example: 30 of 120 hp with barMaxValue 100 gives a width of 25.
        float barPercentage = currentHp * barMaxValue / maxHp;
        
        if (hpBar.rectTransform != null)
        {
            hpBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, barPercentage);
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds no behaviour; both Unity callbacks are empty.
/// </summary>
public class LevelsManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

/*
 * Keeps itself across the scene load it starts until LoadComplete destroys it, while
 * IncreaseStatus animates the label.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    public UILabel LoadingLabel;
    public void LoadStart(string sceneName)
    {
        Application.LoadLevel(sceneName);
    }
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    public void LoadComplete()
    {
        Destroy(gameObject);
    }
    private int idx = 0;
    public void IncreaseStatus()
    {
        idx++;
        string status = string.Empty;
        // Dots cycle with idx mod 5: calls 1 to 4 show one to four dots, and the fifth shows none.
        for (int i = idx % 5; i > 0; i--)
        {
            status += ".";
        }
        LoadingLabel.text = string.Format("Loading{0}", status); 
    }
}

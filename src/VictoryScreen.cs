/*
 * The victory panel shows the level number and reloads the current scene through a transition.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VictoryScreen : MonoBehaviour
{
    public Text levelText;

    private void OnEnable()
    {
        // Shows one less than the stored level. A CurrentLevel of 5 displays 4.
        levelText.text = (Singleton<GameData>.Instance.CurrentLevel - 1).ToString();
    }

    public void StartNextLevel()
    {
        Singleton<TransitionScene>.Instance.LoadSceneWithTransition(SceneManager.GetActiveScene().name);
    }
}

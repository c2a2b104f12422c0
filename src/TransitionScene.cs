/*
 * LoadSceneWithTransition hands the name straight to SceneManager.LoadScene and does nothing more.
 */
using UnityEngine.SceneManagement;

public class TransitionScene : Singleton<TransitionScene>
{
    public void LoadSceneWithTransition(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}

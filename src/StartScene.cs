/*
 * After one second, loads the scene named after the saved level number, wrapped into
 * 1..TotleLevel: with 10 levels, 10 stays 10 and 11 becomes 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour {

	void Start () {
        Invoke("StartLevel",1f);
	}

    void StartLevel()
    {
        int level = PlayerPrefs.GetInt("level", 1);
        level %= ConstValue.TotleLevel;
        level = level == 0 ? ConstValue.TotleLevel : level;
        SceneManager.LoadScene(level.ToString());
    }

}

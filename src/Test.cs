/*
 * Button handler that loads the scene named "Enemy".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Test : MonoBehaviour
{
    public void TestBtn()
    {
        SceneManager.LoadScene("Enemy");
    }
}

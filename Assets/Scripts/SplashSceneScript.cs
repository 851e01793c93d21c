/*
 * Sets a 30 fps frame rate cap in Awake, then loads the Menu scene from Start.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class SplashSceneScript : MonoBehaviour
{
    public virtual void Awake()
    {
        Application.targetFrameRate = 30;
    }

    public virtual void Start()
    {
        SceneManager.LoadScene("Menu");
    }
}

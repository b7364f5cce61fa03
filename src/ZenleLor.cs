/*
 * Wraps Unity's Application.Quit in one static method that ends the game.
 */
using UnityEngine;

public class ZenleLor
{
    public static void Quit()
    {
        Application.Quit();
    }
}

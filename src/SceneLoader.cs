/*
 * Sits on the object named "SceneLoader" in each scene and loads scenes by build index. The
 * values of Scenes are the build indexes (ProjectSettings/scenes.txt); the world map's four names
 * share one value. MapManager starts from (Scenes)(-1) as "none yet".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public enum Scenes
    {
        Menu = 0,
        Map_1_Colonia = 1,
        Map_2_Guichon = 2,
        Map_3_SanGregorio = 3,
        Map_4_Cordobes = 4,
        Map_5_ValleEden = 5,
        Map_6_Mangrullo = 6,
        Map_7_Raigon = 7,
        Map_8_Sauce = 8,
        Map_9_Montevideo = 9,
        intro = 10,
        map = 11,
        WorldMap = 11,
        WorldMapScene = 11,
        Map_World = 11,
        PoCo = 12
    }

    public void ChangeSceneByName(Scenes scene)
    {
        SceneManager.LoadScene((int)scene);
    }
}

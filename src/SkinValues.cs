/*
 * Holds inspector-assigned assets for four visual skins, each grouping a background material, a
 * colour list, a particles object and diamond or tile objects, with no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinValues : MonoBehaviour
{
    #region Christmas

    public Material christmasBackground;
    public List<Color> christmasColors = new List<Color>();
    public GameObject christmasParticles;
    public GameObject christmasRoot;
    /// <summary>
    /// Only the Christmas skin keeps its diamonds as an array, which starts with four empty slots.
    /// </summary>
    public GameObject[] christmasDiamonds     = new GameObject[4];

    #endregion

    #region Chess

    public Material chessBackground;
    public List<Color> chessColors = new List<Color>();
    public GameObject chessDiamonds;
    public GameObject chessParticles;

    #endregion

    #region Winter

    public Material winterBackground;
    public List<Color> winterColors = new List<Color>();
    public GameObject winterDiamonds;
    public GameObject winterParticles;
    public GameObject sheetsTile;

    #endregion

    #region Retro

    public Material retroBackground;
    public List<Color> retroColors = new List<Color>();
    public GameObject retroTile;
    public GameObject retroParticles;

    #endregion
}

/*
 * Holds sprite sets for colored pieces, jars, rockets, bombs and bosses, published through a
 * static instance on Awake.
 */
using BlockBlastTwo;
using UnityEngine;

public class BlockBlastTwoGraphics : MonoBehaviour
{
    public static BlockBlastTwoGraphics instance;
    public Sprite[] ColorLego;
    public Sprite ChangingColorCubeSign;
    public Sprite[] JarColor;
    public Sprite JarAllColor;
    public Sprite[] RocketCubeColor;
    public Sprite[] BombCubeColor;
    public Sprite BossWitch;
    public Sprite BossBottle;

    private void Awake()
    {
        instance = this;
    }
}

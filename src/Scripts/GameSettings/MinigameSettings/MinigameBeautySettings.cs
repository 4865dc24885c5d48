/*
 * Beauty minigame tuning added to the shared minigame texts: by default a 5 by 5 grid, three drag
 * attempts, a goal sequence length of four, and three point values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Minigame_Beauty", menuName = "Settings/MinigameBeauty")]
public class MinigameBeautySettings : MinigameSettings
{
    [Header("Beauty")] 
    public int DragAttempts = 3;
    public int GridSizeX = 5;
    public int GridSizeY = 5;
    public int GoalSequenceLength = 4;
    public float FinishUpAnimationDuration = 5f;
    public float FallAnimationSpeed = 2f;
    public float DraggableJewelsOffsetFromCenter = 3.5f;

    [Header("Points")]
    public int Score3 = 2;
    public int Score4 = 5;
    public int Score5 = 10;
}

using UnityEngine;

/// <summary>
/// A character above the board that stands for a collect goal.
/// </summary>
public class CollectGoalCharacter : MonoBehaviour
{
}

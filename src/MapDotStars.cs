/*
 * Shows the first numStars stars, hides the rest, and does nothing while Disabled.
 */
using UnityEngine;

public class MapDotStars : MonoBehaviour
{
    public bool Disabled { get; set; }

	public	GameObject[] stars;

  public void SetStars(int numStars) 
  {
    if (Disabled) {
      return;
    }

    for (int i = 0; i < stars.Length; i++) {
      stars[i].SetActive(i < numStars);
    }
  }
}

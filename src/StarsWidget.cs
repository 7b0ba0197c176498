/*
 * Fills three star sprites from the level session's points. Each star covers the band between two
 * consecutive star thresholds. Initialize subscribes to point changes and draws the current state
 * right away.
 */
using UnityEngine;

public class StarsWidget : MonoBehaviour
{
    [SerializeField]
    private UIFilledSprite[] starFills;

    private LevelSession session;

    public void Initialize(LevelSession session)
    {
        this.session = session;
        // Removing before adding keeps repeated Initialize calls from subscribing twice.
        session.PointsAdded -= OnPointsAdded;
        session.PointsAdded += OnPointsAdded;
        OnPointsAdded(0);
    }

    private void OnDestroy()
    {
        session.PointsAdded -= OnPointsAdded;
    }

    private void OnPointsAdded(int points)
    {
        UpdateStarFill(0, 0, session.Level.StarThresholds[0]);
        // For example, with thresholds 100, 250 and 400 and 175 points, star 0 is full, star 1 is
        // half full and star 2 is empty.
        UpdateStarFill(1, session.Level.StarThresholds[0], session.Level.StarThresholds[1]);
        UpdateStarFill(2, session.Level.StarThresholds[1], session.Level.StarThresholds[2]);
    }

    private void UpdateStarFill(int starIndex, int from, int to)
    {
        var starFill = starFills[starIndex];

        // InverseLerp clamps to 0..1, so points below a band leave that star empty and points
        // above it fill the star.
        var fillAmount = Mathf.InverseLerp(from, to, session.Points);

        starFill.fillAmount = fillAmount;
    }
}

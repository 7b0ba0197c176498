/// <summary>
/// The ranks to join, one item each; only an unlocked rank's item joins.
/// </summary>
public class TournamentSelectView : UIView
{
    public TournamentSelectItem[] items;

    protected override void ViewLoad(object[] parameters)
    {
        for (int i = 0; i < items.Length; i++)
        {
            var rank = (TournamentRank)i;
            items[i].UpdateUI(rank);
            if (TournamentManager.Instance.IsTournamentRankUnlocked(rank))
            {
                items[i].JoinClicked = Join;
            }
        }
    }

    private void Join(TournamentRank rank)
    {
        TournamentManager.Instance.Cloud.JoinTournament(rank);
        Close(rank);
    }

    private void CloseClicked(UIEvent e)
    {
        Close(null);
    }
}

/*
 * Shows one tournament rank in the rank selection list. UpdateUI stores the rank and switches
 * between the joinable and locked layouts by its unlock state, showing the required level when
 * locked. It then fills in the title, the ticket icon and the first prize's rewards. A join click
 * passes the stored rank to JoinClicked.
 */
using System;
using Synetro;
using VelviNia.InventoryV2.Inventory;
using UnityEngine;

public class TournamentSelectItem : MonoBehaviour
{
	public UILabel rankTitle;
	public RewardGrid rewardGrid;
	public UISprite rankCostIcon;
	/// <summary>
	/// Set by the owner of the item; while it is null, join clicks are ignored.
	/// </summary>
	public Action<TournamentRank> JoinClicked;
	public GameObject joinablePivot;
	public GameObject lockedPivot;
	public UILabel unlockLabel;

	private TournamentRank currentRank;

	public TournamentRank Rank { get { return this.currentRank; } }

	public void UpdateUI(TournamentRank rank)
	{
		this.currentRank = rank;

		var locked = !TournamentManager.Instance.IsTournamentRankUnlocked(this.currentRank);

		this.joinablePivot.SetActive(!locked);
		this.lockedPivot.SetActive(locked);

		if (locked)
		{
			var levelNr = TournamentManager.Instance.LevelNrRequiredForTournament(this.currentRank);
			this.unlockLabel.text = string.Format(L.Get("Until level {0}"), levelNr);
		}

		var rankSetup = SingletonAsset<TournamentSetup>.Instance.GetRankSetup(this.currentRank);

		this.rankTitle.text = L.Get(rankSetup.displayName);
		this.rankTitle.fontStyle = rankSetup.fontStyle;

		var ticketMeta = InventoryManager.Instance.GetMetaData<TicketMetaData>(rankSetup.ticketItem);
		this.rankCostIcon.SpriteName = ticketMeta.IconSpriteName;

		var rankReward = TournamentManager.Instance.GetRewardsForTournamentRank(this.currentRank);
		// Only the first prize's rewards are shown, so the rank needs at least one prize or index
		// 0 fails.
		this.rewardGrid.Initialize(rankReward.Prizes[0].Rewards, true);
	}

	private void TournamentInfoButtonClicked(UIEvent e)
	{
		UIViewManager.Instance.ShowView<TournamentInfoView>(this.currentRank);
	}

	private void JoinButtonClicked(UIEvent e)
	{
		if (this.JoinClicked != null)
		{
			this.JoinClicked(this.currentRank);
		}
	}
}

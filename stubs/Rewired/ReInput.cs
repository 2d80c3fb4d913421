// Stand-in for Rewired's ReInput and Player: player 0's buttons and axes are the ones the host set for this frame, by action name.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		public static readonly PlayerHelper players = new PlayerHelper();

		public sealed class PlayerHelper
		{
			readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();
			public Player GetPlayer(int playerId)
			{
				if (!byId.TryGetValue(playerId, out Player p)) byId[playerId] = p = new Player(playerId);
				return p;
			}
		}
	}

	public sealed class Player
	{
		public readonly int id;
		internal Player(int id) { this.id = id; }
		/// <summary>
		/// Players other than 0 never get input, unlike Rewired.
		/// </summary>
		public bool GetButtonDown(string actionName) => id == 0 && Host.down.Contains(actionName);
		public bool GetButton(string actionName) => id == 0 && Host.held.Contains(actionName);
		public float GetAxis(string actionName) => id == 0 && Host.Axes.TryGetValue(actionName, out float v) ? v : 0;
	}
}

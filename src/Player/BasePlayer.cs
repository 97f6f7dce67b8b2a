/*
 * Holds a player's public profile: ids, name, avatar, score and status flags. It also provides
 * copy helpers, name accessors that handle right-to-left text, ordering by score from highest to
 * lowest, and value equality over a subset of fields.
 */
using System;
using UnityEngine;
using BoardKings.Utils;
using System.Linq;

namespace BoardKings.Player 
{
	public class BasePlayer : IComparable<BasePlayer>
	{
		private string _name;

		public BasePlayer() { }

		/// <summary>
		/// Copies the fields below; AvatarType and AvatarSize keep their defaults. _name is read
		/// directly, so the copy stores the raw name rather than the RTL-adjusted one.
		/// </summary>
		public BasePlayer(BasePlayer originData)
		{
			PublicPlayerId = originData.PublicPlayerId;
			FacebookId = originData.FacebookId;
			Name = originData._name;
			Avatar = originData.Avatar;
			Score = originData.Score;
			ImageId = originData.ImageId;
			IsBonusReward = originData.IsBonusReward;
			HasQuestItem = originData.HasQuestItem;
			IsOnline = originData.IsOnline;
			Rounds = originData.Rounds;
		}

		public string PublicPlayerId { get; set; }
		public int Avatar { get; set; }
		public byte AvatarType { get; set; }
		public byte AvatarSize { get; set; }
		public string FacebookId { get; set; }
		public string ImageId { get; set; }
		public bool IsBonusReward { get; set; }
		public bool HasQuestItem { get; set; }
		public bool IsOnline { get; set; }
		public int Rounds { get; set; }

		/// <summary>
		/// Reads go through RTLHelper.ReverseIfRTL; OriginalName returns the stored value
		/// unchanged.
		/// </summary>
		public string Name
		{
			get { return RTLHelper.ReverseIfRTL(_name); }
			set { _name = value; }
		}

		public string OriginalName
		{
			get { return _name; }
		}

		public int Score { get; set; }

		public string FirstName
		{
			get
			{
				if (string.IsNullOrEmpty(_name))
				{
					return string.Empty;
				}

				// E.g. "Ann Lee" yields "Ann"; a name starting with a space yields an empty first
				// element.
				if (_name.Contains(' '))
				{
					var firstNameEl = _name.Split(' ').FirstOrDefault();
					return firstNameEl == null ? string.Empty : RTLHelper.ReverseIfRTL(firstNameEl);
				}

				return Name;
			}
		}

		/// <summary>
		/// Copies AvatarSize but not AvatarType.
		/// </summary>
		public BasePlayer CloneAsBasePlayer()
		{
			return new BasePlayer
			{
				PublicPlayerId = PublicPlayerId,
				Avatar = Avatar,
				FacebookId = FacebookId,
				Name = _name,
				Score = Score,
				ImageId = ImageId,
				AvatarSize = AvatarSize,
				IsBonusReward = IsBonusReward,
				HasQuestItem = HasQuestItem,
				IsOnline = IsOnline,
				Rounds = Rounds
			};
		}

		public string GetDataString()
		{
			return "[" + Name + "," + Avatar + "," + FacebookId + "," + Score + "]";
		}

		/// <summary>
		/// Orders by descending score: this at 10 against other at 30 gives 20, so this sorts
		/// after.
		/// </summary>
		public int CompareTo(BasePlayer other)
		{
			return other.Score - Score;
		}

		public override bool Equals(object obj)
		{
			return CheckEquality(obj as BasePlayer, this);
		}

		private static bool CheckEquality(BasePlayer playerA, BasePlayer playerB)
		{
			if (ReferenceEquals(playerA, playerB))
				return true;

			if (ReferenceEquals(playerA, null) || ReferenceEquals(playerB, null))
				return false;

			// Compares the raw name, not the RTL-adjusted one; image, flags and rounds play no
			// part.
			return playerA.FacebookId == playerB.FacebookId && playerA._name == playerB._name
				   && playerA.Avatar == playerB.Avatar && playerA.Score == playerB.Score && playerA.PublicPlayerId == playerB.PublicPlayerId;
		}

		public static bool operator ==(BasePlayer playerA, BasePlayer playerB)
		{
			return CheckEquality(playerA, playerB);
		}

		public static bool operator !=(BasePlayer playerA, BasePlayer playerB)
		{
			return !(playerA == playerB);
		}
	}
}

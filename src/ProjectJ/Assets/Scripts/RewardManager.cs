/*
 * Builds reward lists and applies them to the player's in-memory data. Goal and exploration
 * rewards come out as lists of typed amounts. GetReward then adds each entry to the matching
 * counter, crediting coins and food to the current era.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardManager{

		public class Reward
		{
				public enum Type{
						coin, jewel, food, exp,
				};
			
				public Type type;
				public int value;
				public Reward(){
						type = Type.coin;
						value = 0;
				}
				
		}


		/// <summary>
		/// Rows are indexed by era minus one and columns by rank minus one, here and in
		/// EXPLORE_REWARD_COIN; the era 1 rows are all zero.
		/// </summary>
		private static readonly int[][] EXPLORE_REWARD_EXP = 
		{
		new int[]{0, 0, 0},
		new int[]{150000, 200000, 250000},
		new int[]{2300000, 2400000, 2500000}
		};
	
		private static readonly int[][] EXPLORE_REWARD_COIN =
		{
		new int[]{0, 0, 0},
		new int[]{1000, 1500, 2000},
		new int[]{1000, 3000, 5000}
		
		};
	
		private static readonly int[] EXPLORE_BASE_LEVEL = {1, 10, 20};
		private const float EXPLORE_REWARD_RATE_INCREASE = 1.25f;
		private static readonly int[] EXPLORE_REWARD_JEWEL = {1, 2, 3};



		/// <summary>
		/// Adds an entry only for each amount above zero, in the order coin, jewel, food, exp, so a
		/// goal with no positive amount gives an empty list.
		/// </summary>
		public static List<Reward> GetGoalReward(DinosaurLib.MasterGoal mg)
		{
				var reward = new List<Reward>();
				if(mg.acqCoin > 0){
						Reward c = new Reward();
						c.type = Reward.Type.coin;
						c.value = mg.acqCoin;
						reward.Add(c);
				}
				if(mg.acqJewel > 0){
						Reward j = new Reward();
						j.type = Reward.Type.jewel;
						j.value = mg.acqJewel;
						reward.Add(j);
				}
				if(mg.acqFood > 0){
						Reward f = new Reward();
						f.type = Reward.Type.food;
						f.value = mg.acqFood;
						reward.Add(f);
				}
				if(mg.acqExp > 0){
						Reward e = new Reward();
						e.type = Reward.Type.exp;
						e.value = mg.acqExp;
						reward.Add(e);
				}
				
				return reward;
		}
		
		
		
		public static List<Reward> GetExploreCampReward(int rank, int playerLv, int eraId)
		{
				// A rank outside 1–3 falls back to 1; eraId is left as given and must be 1 to 3 to
				// index the tables.
				if(rank < 1 || rank > 3){
						rank = 1;
				}
				var reward = new List<Reward>();
				Reward coinReward = new Reward();
				coinReward.type = Reward.Type.coin;
			int levelModified = playerLv - EXPLORE_BASE_LEVEL[eraId-1];
				// Coins grow 25% per level above the era's base level and shrink below it, and the
				// int cast truncates. Era 2, rank 3, level 12 gives 2000 × 1.25² = 3125; level 8,
				// rank 1 gives 1000 × 0.64 = 640.
				var rateModified = Mathf.Pow(EXPLORE_REWARD_RATE_INCREASE, levelModified);
				coinReward.value = (int)(EXPLORE_REWARD_COIN[eraId-1][rank-1] * rateModified);
				reward.Add (coinReward);
			
				
				Reward jewelReward = new Reward();
				jewelReward.type = Reward.Type.jewel;
				jewelReward.value = EXPLORE_REWARD_JEWEL[rank-1];
				reward.Add (jewelReward);			
				
				
				Reward expReward = new Reward();
				expReward.type = Reward.Type.exp;
				expReward.value = EXPLORE_REWARD_EXP[eraId-1][rank-1];
				reward.Add (expReward);	
				
				return reward;
				
		}
		
		public static void GetReward(List<Reward> reward)
		{
				// A null list is ignored, and entry order does not change the totals.
				if(reward == null)return;
				
				foreach(Reward r in reward)
				{
					switch(r.type)
					{
						case Reward.Type.coin:
						DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId-1] += r.value;
					break;
						case Reward.Type.exp:
						DinosaurLib.DApiReceiverData.playerData.totalExp += r.value;
					break;
					case Reward.Type.food:
						DinosaurLib.DApiReceiverData.playerData.statusInfo.foods[DinosaurLib.DApiReceiverData.playerData.nowEraId-1] += r.value;
					break;
					case Reward.Type.jewel:
						DinosaurLib.DApiReceiverData.playerData.statusInfo.jewels += r.value;
					break;
						}}
		}

		
		
		

}

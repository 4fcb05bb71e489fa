/*
 * Rolls random dinosaur outcomes for two features: breeding a result from two parent master ids,
 * and the explore camp's four picks from one base dinosaur. Breeding tries three stages in order
 * and stops at the first that gives a result. The first stage is a first-time special pairing
 * checked against the player's breed history. The second is a weighted special-combination
 * lottery. The last is a pair of attribute and rarity lotteries whose results filter the master
 * dinosaur list. The explore camp builds a rarity-sorted reward list from the camp rarity table,
 * may swap in one special result and rescale the other weights, fills empty slots, then returns
 * the first three slots plus one weighted draw; all data comes from the static tables in
 * DApiReceiverData and every random choice uses one shared generator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace DinosaurLib
{
	/// <summary>
	/// Holds only static methods and nested work types, so no instance of it is needed to run any
	/// lottery.
	/// </summary>
	public class DinosaurCombination
	{
		/// <summary>
		/// One candidate of the special-combination lottery: the result master id and its weight,
		/// copied from a matching special item.
		/// </summary>
		public class ResultSpecialQuery
		{
			public int resultDinosaurMasId { get; set; }

			public int ratio { get; set; }

			public ResultSpecialQuery() { }
		}

		/// <summary>
		/// One candidate of an attribute lottery; its ratio is a weight that the attribute
		/// lotteries normalize by the sum of all matching rows.
		/// </summary>
		public class ResultBaseAttributeQuery
		{
			public int resultDinoAttributeId { get; set; }

			public int ratio { get; set; }

			public ResultBaseAttributeQuery() { }
		}

		/// <summary>
		/// One candidate rarity level with its weight, used by the rarity lotteries and by the
		/// pre-detect rarity lookup.
		/// </summary>
		public class ResultBaseLvQuery
		{
			public int resultDinoRareLv { get; set; }

			public int ratio { get; set; }

			public ResultBaseLvQuery() { }
		}

		/// <summary>
		/// A possible explore outcome with its weight; RaffleExploreCampSpecial fills all three
		/// fields, while the pre-detect builders set only the id and ratio.
		/// </summary>
		public class ExplorecampPreDetect
		{
			public int resultDinosaurMasId { get; set; }

			public int rareLv { get; set; }

			public int ratio { get; set; }

			public ExplorecampPreDetect() { }
		}

		public class ExplorecampPreDetectBaseWork
		{
			public int dinosaurMasId { get; set; }

			public int rareLv { get; set; }

			public int rareRatio { get; set; }

			public int attributeId { get; set; }

			public int attrRatio { get; set; }

			public ExplorecampPreDetectBaseWork()
			{
			}
		}

		/// <summary>
		/// One slot of the explore reward list: the dinosaur chosen for it (0 until chosen), its
		/// rarity level and its weight in the final draw.
		/// </summary>
		public class ExplorecampPreBaseRewardListWork : IComparable
		{
			public int dinosaurMasId { get; set; }

			public int rareLv { get; set; }

			public int rareRatio { get; set; }

			public ExplorecampPreBaseRewardListWork()
			{
			}

			public ExplorecampPreBaseRewardListWork(int dinosaurMasId, int rareLv, int rareRatio)
			{
				this.dinosaurMasId = dinosaurMasId;
				this.rareLv = rareLv;
				this.rareRatio = rareRatio;
			}

			/// <summary>
			/// Orders by rareLv ascending, so List.Sort puts the lowest rarity first and the
			/// highest last; comparing rarity 3 with 1 gives 2, so 3 sorts after 1. The cast throws
			/// InvalidCastException when obj is any other type.
			/// </summary>
			public int CompareTo(object obj)
			{
				return rareLv - ((ExplorecampPreBaseRewardListWork)obj).rareLv;
			}
		}

		/// <summary>
		/// Every lottery in the class draws from this one shared generator, so the results of a
		/// call depend on how many draws earlier calls used.
		/// </summary>
		private static System.Random cRandom = new System.Random();

		/// <summary>
		/// ダイノメイト（ベース選択）
		/// </summary>
		/// <param name="baseADinosaurMasId"></param>
		/// <param name="baseBDinosaurMasId"></param>
		/// <returns></returns>
		public static int DinosaurBreed(int baseADinosaurMasId, int baseBDinosaurMasId, int eraId, int playerLv)
		{
			// Returns the first positive result of three stages; each stage returns 0 for no
			// result, which moves control on to the next stage.
			int resultDinosaurMasId = 0;
			string message;

			//１回目のダイノメイト判定
			int firstresult = FirstBreedJudg(baseADinosaurMasId, baseBDinosaurMasId);
			// A first-time pairing wins outright and has already been written to the breed
			// history, so the later lotteries are not run.
			if (firstresult > 0)
			{
				return firstresult;
			}

			//２回目のダイノメイト判定
			int specialCombinationResult = RaffleBreedSpecial(baseADinosaurMasId, baseBDinosaurMasId, playerLv);
			// Zero means the special lottery found no pair match or landed on an empty slot of its
			// 100-slot table.
			if (specialCombinationResult > 0)
			{
				resultDinosaurMasId = specialCombinationResult;
				return resultDinosaurMasId;
			}

			// Attribute and rarity are rolled independently; selectDinosaur then looks for an era
			// dinosaur with both, and falls back to a lower rarity or an era default when nothing
			// matches.
			int resultAttributeId = RaffleBreedBaseDinosaurAttribute(baseADinosaurMasId, baseBDinosaurMasId, eraId);
			message = String.Format("result RaffleBreedBaseDinosaurAttribute  resultAttributeId:{0}", resultAttributeId);

			int resultRareLv = RaffleBreedBaseDinosaurRaraLv(baseADinosaurMasId, baseBDinosaurMasId, eraId);
			message = String.Format("result RaffleBreedBaseDinosaurRaraLv  resultRareLv:{0}", resultRareLv);

			resultDinosaurMasId = selectDinosaur(resultAttributeId, resultRareLv, eraId, playerLv);
			message = String.Format("last result DinosaurBreed  resultDinoMasId:{0}", resultDinosaurMasId);

			return resultDinosaurMasId;
		}

		/// <summary>
		/// エクスプローラベースキャンプ画面(4体さがす)
		/// </summary>
		/// <param name="baseDinosaurMasId"></param>
		/// <returns></returns>
		public static int[] DinosaurExploreCamp(int baseDinosaurMasId)
		{
			// Slots 0-2 of the result are the first three reward slots in rarity order, and slot 3
			// is a weighted draw over all slots, so it can repeat one of the first three.
			int[] result = new int[4];

            //　報酬リスト作成
            List<ExplorecampPreBaseRewardListWork> rewardListWorks;
	        // The base's era scopes every candidate search below; the base list must be built and
	        // sorted before the special step, which treats the last slot as the highest rarity,
	        // and empty slots are filled only after both.
	        int eraId = DApiAccess.getMasterDinosaurFromId(baseDinosaurMasId, DApiReceiverData.dinosaurMasters).eraId;

			// 基本リスト作成
			rewardListWorks = MakeExploreCampBaseRewardLists(baseDinosaurMasId, eraId);

			// スペシャルなリスト作成
			rewardListWorks = MakeExploreCampSpRewardLists(rewardListWorks, baseDinosaurMasId, eraId);

			// dinosaurは問題なく選んだかのチェック
			checkRewardListWork(baseDinosaurMasId, ref rewardListWorks);

	        // Assumes the camp rarity table gave at least three positive-ratio rows for the base's
	        // rarity; a shorter list makes these indexes throw ArgumentOutOfRangeException.
	        result[0] = rewardListWorks[0].dinosaurMasId;
            result[1] = rewardListWorks[1].dinosaurMasId;
			result[2] = rewardListWorks[2].dinosaurMasId;
            // The draw uses rareRatio values after the special step rescaled them.
            result[3] = FindExploreDinosaur(rewardListWorks);

            return result;
		}

		/// <summary>
		/// 1回目のダイノメイト判定
		/// </summary>
		/// <param name="baseADinosaurMasId"></param>
		/// <param name="baseBDinosaurMasId"></param>
		/// <returns></returns>
		private static int FirstBreedJudg(int baseADinosaurMasId, int baseBDinosaurMasId)
		{
			// Returns the result id of the first creationFlag 3 item whose unordered pair matches,
			// has no history row and wins its roll, or 0 when none does.
			int firstresult = 0;
			bool isHavingHistory = false;

			// Puts the smaller id first so A×B and B×A compare equal; each item's pair is ordered
			// the same way on local copies, leaving the master table untouched.
			MinExchange(ref baseADinosaurMasId, ref baseBDinosaurMasId);

			foreach (var q in DApiReceiverData.masterExBreedSpecials)
			{
				int resultDinosaurMasId = q.resultDinosaurMasId;
				foreach (var w in q.exBreedSpecialItems)
				{
					int a = w.unitDinosaurMasIdA;
					int b = w.unitDinosaurMasIdB;
					MinExchange(ref a, ref b);

					// Both sides are now smaller-id-first, so a plain equality test matches the
					// pair in either parent order.
					if ((w.creationFlag == 3)
						 && (a == baseADinosaurMasId)
						 && (b == baseBDinosaurMasId))
					{
						// 1回目のダイノメイト履歴検索（例：あめじｘあれきの履歴が取得した場合）
						bool hasHistory = false;
						// History rows are written with the ordered pair, so an exact match on
						// both ids and the result means this first-time outcome was already
						// granted; the item is then skipped and the search goes on.
						foreach (var e in DApiReceiverData.playerData.breedHistories)
						{
							// ダイノメイト履歴参照
							if (e.unitDinoIdA == baseADinosaurMasId && e.unitDinoIdB == baseBDinosaurMasId && e.resultUnitDinoId == resultDinosaurMasId)
							{
								hasHistory = true;
								break;
							}
						}

						if (hasHistory)
						{
							// 履歴あり
							continue;
						}

						// Next(100) gives 0-99, so a ratio of 30 succeeds on rolls 0-29, a 30%
						// chance; a ratio of 0 never succeeds and 100 or more always does.
						int resultratio = cRandom.Next(100);
						if (w.ratio > resultratio)
						{
							firstresult = resultDinosaurMasId;

							// ダイノメイト履歴登録
							BreedHistory history = new BreedHistory();
							{
								history.unitDinoIdA = a;
								history.unitDinoIdB = b;
								history.resultUnitDinoId = firstresult;
							}
							// The history row is appended before returning, so a later call with
							// the same pair skips this item.
							DApiReceiverData.playerData.breedHistories.Add(history);

							isHavingHistory = true;
							break;
						}
					}
				}
				// The flag carries the inner break out of the outer loop, so at most one item wins
				// and at most one history row is added per call.
				if (isHavingHistory)
				{
					break;
				}
			}

			return firstresult;
		}

		/// <summary>
		/// 特殊な属性リスト作成
		/// </summary>
		/// <param name="eraId"></param>
		private static List<int> ExcludeDinosaurAttributeList(int eraId)
		{
			// Era 1 excludes attributes 7, 6 and 5, era 2 excludes 7 and 6, and any other era
			// excludes none, giving an empty list.
			List<int> ExcludeAttributeIdList = new List<int>();

			switch (eraId)
			{
				case 1:
					ExcludeAttributeIdList.Add(7);
					ExcludeAttributeIdList.Add(6);
					ExcludeAttributeIdList.Add(5);
					break;
				case 2:
					ExcludeAttributeIdList.Add(7);
					ExcludeAttributeIdList.Add(6);
					break;
			}
			return ExcludeAttributeIdList;
		}

		/// <summary>
		/// 特殊な属性かチェック
		/// </summary>
		/// <param name="AttributeId"></param>
		/// <param name="eraId"></param>
		private static bool CheckExcludeDinosaurAttribute(int AttributeId, int eraId)
		{
			// True when the attribute is in the era's excluded list; the list is rebuilt on every
			// call, and for eras without exclusions the answer is always false.
			bool ret = false;
			List<int> ExcludeAttributeIdList = ExcludeDinosaurAttributeList(eraId);

			foreach (var attrId in ExcludeAttributeIdList)
			{
				if (attrId == AttributeId)
				{
					ret = true;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Fills every slot still at id 0 after the base and special steps; the list is changed in
		/// place through its slot objects.
		/// </summary>
		private static void checkRewardListWork(int baseDinosaurMasId, ref List<ExplorecampPreBaseRewardListWork> rewardListWorks)
		{
			MasterDinosaur mDinosaur = DApiAccess.getMasterDinosaurFromId(baseDinosaurMasId, DApiReceiverData.dinosaurMasters);
			int eraId = mDinosaur.eraId;

			foreach (var w in rewardListWorks)
			{
				// Each empty slot gets up to 1000 fresh attribute rolls at its fixed rarity; a
				// rolled attribute with no candidates in this era simply leads to another roll.
				if (w.dinosaurMasId == 0)
				{
					// 属性の判断を繰り返す
					for (int cnt = 0; cnt < 1000; cnt++)
					{
						// 属性判定
						int resultAttributeId = RaffleExploreCampBaseDinosaurAttribute(baseDinosaurMasId, eraId);

						// リスト作成
						List<int> mDinosaurMasIds = selectRewardBaseExploreCampDinosaur(resultAttributeId, w.rareLv, eraId);

						if (mDinosaurMasIds == null || mDinosaurMasIds.Count == 0)
						{
							continue;
						}

						// Uniform pick among the matching ids; the loop ends as soon as a positive
						// id is stored.
						int id = cRandom.Next(mDinosaurMasIds.Count);
						w.dinosaurMasId = mDinosaurMasIds[id];
						if (w.dinosaurMasId > 0)
						{
							break;
						}
					}
				}
			}

			// 他のダイノミテ来てない
			foreach (var w in rewardListWorks)
			{
				// Slots still empty after all retries get the era's default id: era 1 gives 1, era
				// 2 gives 18, any other era gives 51, the same defaults selectDinosaur starts
				// from.
				if (w.dinosaurMasId == 0)
				{
					switch (eraId)
					{
						case 1:
							w.dinosaurMasId = 1;
							break;

						case 2:
							w.dinosaurMasId = 18;
							break;

						default:
							w.dinosaurMasId = 51;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Builds a fixed three-slot list with rarities 1-3 and weights 30, 50 and 20, which sum to
		/// 100; eras 2 and 3 use their own ids and every other era uses ids 1-3.
		/// </summary>
		private static List<ExplorecampPreBaseRewardListWork> initRewardList(int eraId)
		{
			List<ExplorecampPreBaseRewardListWork> items = new List<ExplorecampPreBaseRewardListWork>();
			int ratio1 = 30;
			int ratio2 = 50;
			int ratio3 = 20;

			switch (eraId)
			{
				case 2:
					items.Add(new ExplorecampPreBaseRewardListWork(18, 1, ratio1));
					items.Add(new ExplorecampPreBaseRewardListWork(19, 2, ratio2));
					items.Add(new ExplorecampPreBaseRewardListWork(20, 3, ratio3));
					break;
				case 3:
					items.Add(new ExplorecampPreBaseRewardListWork(51, 1, ratio1));
					items.Add(new ExplorecampPreBaseRewardListWork(52, 2, ratio2));
					items.Add(new ExplorecampPreBaseRewardListWork(53, 3, ratio3));
					break;
				default:
					items.Add(new ExplorecampPreBaseRewardListWork(1, 1, ratio1));
					items.Add(new ExplorecampPreBaseRewardListWork(2, 2, ratio2));
					items.Add(new ExplorecampPreBaseRewardListWork(3, 3, ratio3));
					break;
			}
			return items;
		}

		/// <summary>
		/// エクスプローラベースキャンプ画面(4体さがす)で、rareリストの確率を作成する
		/// </summary>
		/// <param name="baseDinosaurMasId"></param>
		/// <param name="eraId"></param>
		/// <returns></returns>
		private static List<ExplorecampPreBaseRewardListWork> MakeExploreCampBaseRewardLists(int baseDinosaurMasId, int eraId)
		{
			// Creates one slot per camp rarity row whose source rarity equals the base's, taking
			// the row's result rarity and ratio as the slot's rarity and weight.
			List<ExplorecampPreBaseRewardListWork> items = new List<ExplorecampPreBaseRewardListWork>();

			MasterDinosaur mDinosaur = DApiAccess.getMasterDinosaurFromId(baseDinosaurMasId, DApiReceiverData.dinosaurMasters);
			int mDinosaurRareLv = mDinosaur.rareLevel;

			ExploreCampRareItem[] rareItems;
			rareItems = DApiReceiverData.masterExCampBase.exploreCampRareItems;

			int totalRatio = 0;
			foreach (ExploreCampRareItem item in rareItems)
			{
				// ベースのダイノくんのレア度判定
				if (item.unitDinoRareLv == mDinosaurRareLv)
				{
					// 確率0は使えない
					if (item.ratio > 0)
					{
						// Rows with ratio 0 were skipped just above, so no slot carries zero
						// weight into the final draw.
						ExplorecampPreBaseRewardListWork work = new ExplorecampPreBaseRewardListWork();

						// Id 0 marks the slot as not yet chosen; checkRewardListWork fills
						// whatever stays 0.
						work.dinosaurMasId = 0;
						work.rareLv = item.resultDinoRareLv;
						work.rareRatio = item.ratio;

						items.Add(work);
						totalRatio += item.ratio;
					}
				}
			}

			// レアリティの高さで並び変え
			items.Sort();

			// After the sort the list runs from lowest to highest rarity, which
			// MakeExploreCampSpRewardLists relies on when it treats the last slot as the highest.
			foreach (var w in items)
			{
				int mDinosaurResultAttributeId = 0;

				// 最後の確定なので属性判定はしない
				if(w.rareLv == 5)
				{
					// Rarity 5 skips the attribute roll and uses attribute 8, the same override
					// selectCandidacyDinosaur applies.
					mDinosaurResultAttributeId = 8;
				}
				else
				{
					// 属性判定
					mDinosaurResultAttributeId = RaffleExploreCampBaseDinosaurAttribute(baseDinosaurMasId, eraId);
				}

				// リスト作成
				List<int> mDinosaurMasIds = selectRewardBaseExploreCampDinosaur(mDinosaurResultAttributeId, w.rareLv, eraId);

				// A slot with no candidate for the rolled attribute keeps id 0 for the retry pass.
				if (mDinosaurMasIds == null || mDinosaurMasIds.Count == 0)
				{
					continue;
				}

				int id = cRandom.Next(mDinosaurMasIds.Count);
				w.dinosaurMasId = mDinosaurMasIds[id];
			}

			return items;
		}

		private static List<ExplorecampPreBaseRewardListWork> MakeExploreCampSpRewardLists(List<ExplorecampPreBaseRewardListWork> rewardListWorks, int baseDinosaurMasId, int eraId)
		{
			// detectArrayNum starts at 0, so when the special's rarity is neither above the
			// highest slot nor equal to any slot, the first slot is replaced.
			int detectArrayNum = 0;
			int amari = 0;
			int totalRatio = 0;

			ExplorecampPreDetect baseResultData = RaffleExploreCampSpecial(baseDinosaurMasId);

			int cnt = 0;
			// A null special leaves the list and its weights exactly as the base step built them.
			if (baseResultData == null)
			{
				return rewardListWorks;
			}
			else
			{
				// 現在の以外に高いレアレベルが見つかったら一番高いところと置き替える。
				int NotExistNumber = rewardListWorks.Count - 1;
				// The list is sorted ascending, so the last slot holds the highest rarity; a
				// special above it takes that slot, otherwise the first slot of equal rarity is
				// taken.
				if (rewardListWorks[NotExistNumber].rareLv < baseResultData.rareLv)
				{
					detectArrayNum = NotExistNumber;
				}
				else
				{
					foreach (var w in rewardListWorks)
					{
						// 置き替える要素を見つける
						if (w.rareLv == baseResultData.rareLv)
						{
							detectArrayNum = cnt;
							break;
						}
						cnt++;
					}
				}
				// amari is the weight left for the other slots once the special keeps its own
				// ratio, e.g. a special ratio of 10 leaves 90.
				amari = 100 - baseResultData.ratio;
				cnt = 0;
				// First pass overwrites the chosen slot with the special's id, rarity and ratio,
				// and sums the weights of all other slots.
				foreach (var w in rewardListWorks)
				{
					if (cnt == detectArrayNum)
					{
						//検知を優先で置き替えてく
						w.dinosaurMasId = baseResultData.resultDinosaurMasId;
						w.rareLv = baseResultData.rareLv;
						w.rareRatio = baseResultData.ratio;
					}
					else
					{
						//置き替えてないダイノミテの確率合計
						totalRatio += w.rareRatio;
					}
					cnt++;
				}
				cnt = 0;
				// Second pass rescales each other slot to its share of amari, truncating: weights
				// 30 and 50 beside a replaced slot with ratio 10 give totalRatio 80, so 33.75
				// becomes 33 and 56.25 becomes 56, a total of 99 with the special. With a single
				// slot nothing is rescaled and no division happens.
				foreach (var w in rewardListWorks)
				{
					if (cnt != detectArrayNum)
					{
						float ff = ((float)w.rareRatio / (float)totalRatio);
						w.rareRatio = (int)(ff * amari);
					}
					cnt++;
				}
			}

			return rewardListWorks;
		}

		private static int FindExploreDinosaur(List<ExplorecampPreBaseRewardListWork> rewardListWorks)
		{
			// The last slot is the default, returned when the walk finds no slot, as when every
			// weight is 0 and Next(0) returns 0.
			int dinosaurId = rewardListWorks[rewardListWorks.Count - 1].dinosaurMasId;
			// 確率にしたがって出させる
			int totalRatio = 0;
			foreach (var work in rewardListWorks)
			{
				totalRatio += work.rareRatio;
			}

			// Rolls in [0, total) and walks cumulative weights: with 33, 56 and 10, a roll of 40
			// passes 33, lands under 89 and picks the second slot.
			int resultTotal = cRandom.Next(totalRatio);
			int indexResult = 0;
			foreach (var work in rewardListWorks)
			{
				indexResult += work.rareRatio;
				if (resultTotal < indexResult)
				{
					dinosaurId = work.dinosaurMasId;
					break;
				}
			}

			return dinosaurId;
		}

		/// <summary>
		/// エクスプローラベースキャンプ画面(4体さがす)
		/// </summary>
		/// <param name="baseDinosaurMasId"></param>
		/// <returns></returns>
		private static List<ExplorecampPreDetect> explorecampPreDetect(int baseDinosaurMasId, int eraId, int playerLv)
		{
			// Collects possible explore outcomes with weights, special results first, then
			// ordinary era dinosaurs; the weights come from different tables and are not
			// normalized together.
			List<ExplorecampPreDetect> preDetectResultData = new List<ExplorecampPreDetect>();

			explorecampPreDetectSpecialSelect(ref preDetectResultData, baseDinosaurMasId, playerLv);
			explorecampPreDetectBaseSelect(ref preDetectResultData, baseDinosaurMasId, eraId, playerLv);
			return preDetectResultData;
		}

		/// <summary>
		/// エクスプローラベースキャンプ画面(4体さがす)
        /// 特殊配合
		/// </summary>
		/// <param name="baseDinosaurMasId"></param>
		/// <returns></returns>
		private static ExplorecampPreDetect RaffleExploreCampSpecial(int baseDinosaurMasId)
		{
            // Stays null unless some special master with a nonzero specialCondition has a
            // creationFlag 2 item whose unit A is the base.
            ExplorecampPreDetect preDetectResultData = null;
            foreach (var masterExBreedSpecial in DApiReceiverData.masterExBreedSpecials)
            {
                if (masterExBreedSpecial.specialCondition == 0)
                {
                    continue;
                }
                foreach (var exBreedSpecialItem in masterExBreedSpecial.exBreedSpecialItems)
                {
                    if (!((exBreedSpecialItem.creationFlag == 2)
                         && (exBreedSpecialItem.unitDinosaurMasIdA == baseDinosaurMasId)))
                    {
						continue;
                    }

                    preDetectResultData = new ExplorecampPreDetect();
                    {
                        preDetectResultData.resultDinosaurMasId = masterExBreedSpecial.resultDinosaurMasId;
                        preDetectResultData.ratio = exBreedSpecialItem.ratio;
                        MasterDinosaur mDinosaur = DApiAccess.getMasterDinosaurFromId(masterExBreedSpecial.resultDinosaurMasId, DApiReceiverData.dinosaurMasters);
                        // The result's own master rarity decides which reward slot it can replace.
                        preDetectResultData.rareLv = mDinosaur.rareLevel;
						// This break leaves only the item loop, so a later master with a match
						// overwrites the result: the last matching master wins, with its first
						// matching item.
						break;
                    }
                }
            }

            return preDetectResultData;
		}

		/// <summary>
		/// エクスプローラベースキャンプ画面(4体さがす)
		/// </summary>
		/// <param name="baseDinosaurMasId"></param>
		/// <returns></returns>
		private static int RaffleExploreCampBaseDinosaurAttribute(int baseDinosaurMasId, int eraId)
		{
			string message;
			// Weighted pick among the camp attribute rows for the base's attribute, minus
			// era-excluded results, with weights normalized to their sum.
			int resultId = 0;
			int i, j;

			List<ResultBaseAttributeQuery> resultQueryDatas = new List<ResultBaseAttributeQuery>();

			MasterDinosaur mDinosaurBaseA = DApiAccess.getMasterDinosaurFromId(baseDinosaurMasId, DApiReceiverData.dinosaurMasters);

			int mDinosaurAttributeIdBaseA = mDinosaurBaseA.dinosaurAttributeId;
			message = String.Format("base mDinosaur  name:{0} dinosaurAttributeId:{1}", mDinosaurBaseA.name, mDinosaurBaseA.dinosaurAttributeId);

			ExploreCampAttributeItem[] items;
			items = DApiReceiverData.masterExCampBase.exploreCampAttributeItems;

			int totalRatio = 0;
			foreach (ExploreCampAttributeItem item in items)
			{
				if (item.unitDinoAttributeId == mDinosaurAttributeIdBaseA)	// 属性を識別しベース確定している要素の抽出
				{
					// 特殊な属性へ行く枠は除く
					if (CheckExcludeDinosaurAttribute(item.resultDinoAttributeId, eraId))
					{
						continue;
					}

					ResultBaseAttributeQuery query = new ResultBaseAttributeQuery();
					{
						query.resultDinoAttributeId = item.resultDinoAttributeId;
						query.ratio = item.ratio;
					}

					resultQueryDatas.Add(query);
					totalRatio += item.ratio;
				}
			}

			// Fills the lottery with each result repeated ratio times; since totalRatio is exactly
			// the sum of those ratios every slot gets an id, e.g. ratios 40 and 20 make 60 slots
			// and a two-thirds chance for the first.
			int[] lottery = null;
			lottery = new int[totalRatio];
			for (i = 0; i < totalRatio; i++)
			{
				lottery[i] = 0;
			}
			i = 0;
			foreach (ResultBaseAttributeQuery item in resultQueryDatas)
			{
				// 確率分だけ入れる
				for (j = 0; j < item.ratio; j++)
				{
					// 合計を超えるとき
					if (i >= totalRatio)
					{
						break;
					}

					lottery[i] = item.resultDinoAttributeId;
					i++;
				}
			}

			// Next(totalRatio) picks one slot uniformly, which gives each result its weighted
			// share.
			int ramdomResultBaseRatio = cRandom.Next(totalRatio);

			resultId = 0;

			if (lottery[ramdomResultBaseRatio] > 0)
			{
				resultId = lottery[ramdomResultBaseRatio];
			}
			return resultId;
		}

		/// <summary>
		/// エクスプローラベースキャンプ画面(4体さがす)
		/// </summary>
		/// <param name="baseDinosaurMasId"></param>
		/// <returns></returns>
		private static int RaffleExploreCampBaseDinosaurRaraLv(int baseDinosaurMasId, int eraId)
		{
			string message;
			// Picks a result rarity for the base's rarity from the camp rarity table; rows with
			// ratio 0 add no slots.
			int resultId = 0;
			int i;
			int j;

			List<ResultBaseLvQuery> resultQueryDatas = new List<ResultBaseLvQuery>();

			MasterDinosaur mDinosaurBaseA = DApiAccess.getMasterDinosaurFromId(baseDinosaurMasId, DApiReceiverData.dinosaurMasters);

			int mDinosaurAttributeIdBaseA = mDinosaurBaseA.rareLevel;
			message = String.Format("base mDinosaurRareLv  name:{0} dinosaurAttributeId:{1}", mDinosaurBaseA.name, mDinosaurBaseA.rareLevel);

			ExploreCampRareItem[] items;
			items = DApiReceiverData.masterExCampBase.exploreCampRareItems;
			foreach (ExploreCampRareItem item in items)
			{
				if (item.unitDinoRareLv == mDinosaurAttributeIdBaseA)	// 属性を識別しベース確定している要素の抽出
				{
					ResultBaseLvQuery query = new ResultBaseLvQuery();
					{
						query.resultDinoRareLv = item.resultDinoRareLv;
						query.ratio = item.ratio;
					}

					resultQueryDatas.Add(query);
				}
			}

			int[] lottery = null;
			// Uses a fixed 100 slots instead of the sum, so rows summing under 100 leave zero
			// slots and return 0 for the missing share, e.g. ratios 30 and 50 leave a 20% chance
			// of 0; slots past 100 are cut off by the cap.
			int totalRatio = 100; // %
			lottery = new int[totalRatio];
			for (i = 0; i < totalRatio; i++)
			{
				lottery[i] = 0;
			}
			i = 0;
			foreach (ResultBaseLvQuery item in resultQueryDatas)
			{
				// 確率分だけ入れる
				for (j = 0; j < item.ratio; j++)
				{
					// 合計を超えるとき
					if (i >= totalRatio)
					{
						break;
					}

					lottery[i] = item.resultDinoRareLv;
					i++;
				}
			}

			int ramdomResultBaseRatio = cRandom.Next(100);
			resultId = 0;

			if (lottery[ramdomResultBaseRatio] > 0)
			{
				resultId = lottery[ramdomResultBaseRatio];
			}
			return resultId;
		}

		/// <summary>
		/// ダイノメイト（ベース選択）
		/// </summary>
		/// <param name="baseDinosaurMasIdA"></param>
		/// <param name="baseDinosaurMasIdB"></param>
		/// <returns></returns>
		private static int RaffleBreedSpecial(int baseDinosaurMasIdA, int baseDinosaurMasIdB, int playerLv)
		{
			// Picks among special results for this exact parent pair, treating ratios as
			// percentages of 100 slots; unfilled slots give 0, which sends DinosaurBreed on to the
			// base lotteries.
			int resultId = 0;

			// exchange puts the larger id first; the item pairs below get the same order, so the
			// order of the parents does not change the result.
			exchange(ref baseDinosaurMasIdA, ref baseDinosaurMasIdB);
			int i, j;

			List<ResultSpecialQuery> resultQueryDatas = new List<ResultSpecialQuery>();

			// 特殊配合の表検索
			foreach (MasterExBreedSpecial masterExBreedSpecial in DApiReceiverData.masterExBreedSpecials)
			{
				if (masterExBreedSpecial.specialCondition == 0)
				{
					continue;
				}
				foreach (ExBreedSpecialItem exBreedSpecialItem in masterExBreedSpecial.exBreedSpecialItems)
				{
					// 単体からは特殊は作らないので除く
					int a = exBreedSpecialItem.unitDinosaurMasIdA;
					int b = exBreedSpecialItem.unitDinosaurMasIdB;
					exchange(ref a, ref b);
					// The ordered pair is written back into the shared master item, so after this
					// call every special item holds its pair larger-first for all later readers.
					exBreedSpecialItem.unitDinosaurMasIdA = a;
					exBreedSpecialItem.unitDinosaurMasIdB = b;

					// Only creationFlag 1 items take part here; flag 3 belongs to FirstBreedJudg
					// and flag 2 to the explore camp.
					if ((exBreedSpecialItem.creationFlag == 1)
						 && (exBreedSpecialItem.unitDinosaurMasIdA == baseDinosaurMasIdA)
						 && (exBreedSpecialItem.unitDinosaurMasIdB == baseDinosaurMasIdB))
					{
						ResultSpecialQuery query = new ResultSpecialQuery();
						{
							query.resultDinosaurMasId = masterExBreedSpecial.resultDinosaurMasId;
							query.ratio = exBreedSpecialItem.ratio;
						}

						resultQueryDatas.Add(query);
					}
				}
			}

			int[] lottery = null;
			// Slots fill in table order, e.g. one matching item with ratio 15 fills slots 0-14,
			// giving a 15% special and an 85% fall-through to the base lotteries.
			int totalRatio = 100; // %
			lottery = new int[totalRatio];
			for (i = 0; i < totalRatio; i++)
			{
				lottery[i] = 0;
			}
			i = 0;
			foreach (ResultSpecialQuery item in resultQueryDatas)
			{
				// 確率分だけ入れる
				for (j = 0; j < item.ratio; j++)
				{
					// 合計を超えるとき
					if (i >= totalRatio)
					{
						break;
					}

					lottery[i] = item.resultDinosaurMasId;
					i++;
				}
			}

			int ramdomResultSpecialRatio = cRandom.Next(100);

			if (lottery[ramdomResultSpecialRatio] > 0)
			{
				resultId = lottery[ramdomResultSpecialRatio];
			}
			return resultId;
		}

		/// <summary>
		/// ダイノメイト（ベース選択）
		/// </summary>
		/// <param name="baseDinosaurMasIdA"></param>
		/// <param name="baseDinosaurMasIdB"></param>
		/// <returns></returns>
		private static int RaffleBreedBaseDinosaurAttribute(int baseDinosaurMasIdA, int baseDinosaurMasIdB, int eraId)
		{
			int i, j;
			int totalRatio = 0;
			int resultId = 0;

			List<ResultBaseAttributeQuery> resultQueryDatas = new List<ResultBaseAttributeQuery>();

			// Both parents' attributes are ordered larger first, and each breed attribute row is
			// ordered the same way and written back into the master table, so A×B and B×A find the
			// same rows.
			MasterDinosaur mDinosaurBaseA = DApiAccess.getMasterDinosaurFromId(baseDinosaurMasIdA, DApiReceiverData.dinosaurMasters);
			MasterDinosaur mDinosaurBaseB = DApiAccess.getMasterDinosaurFromId(baseDinosaurMasIdB, DApiReceiverData.dinosaurMasters);

			int mDinosaurAttributeIdBaseA = mDinosaurBaseA.dinosaurAttributeId;
			int mDinosaurAttributeIdBaseB = mDinosaurBaseB.dinosaurAttributeId;
			exchange(ref mDinosaurAttributeIdBaseA, ref mDinosaurAttributeIdBaseB);

			BreedAttributeItem[] items;
			items = DApiReceiverData.masterBreedBase.breedAttributeItems;

			foreach (BreedAttributeItem item in items)
			{
				// 属性が相性表で逆で入っていることが多いので逆にして探索します
				int a = item.unitDinoAttributeIdA;
				int b = item.unitDinoAttributeIdB;
				exchange(ref a, ref b);
				item.unitDinoAttributeIdA = a;
				item.unitDinoAttributeIdB = b;

				if (item.unitDinoAttributeIdA == mDinosaurAttributeIdBaseA
					&& item.unitDinoAttributeIdB == mDinosaurAttributeIdBaseB
					)	// 属性を識別しベース確定している要素の抽出

				{
					// 特殊な属性へ行く枠は除く
					if (CheckExcludeDinosaurAttribute(item.resultDinoAttributeId, eraId))
					{
						// An excluded result is skipped before its ratio is added, so it takes no
						// share of the normalized lottery.
						continue;
					}

					ResultBaseAttributeQuery query = new ResultBaseAttributeQuery();
					{
						query.resultDinoAttributeId = item.resultDinoAttributeId;
						query.ratio = item.ratio;
					}

					resultQueryDatas.Add(query);
					totalRatio += item.ratio;
				}
			}

			int[] lottery = null;
			// One slot per unit of weight, with every slot filled because totalRatio is the sum of
			// the kept ratios.
			lottery = new int[totalRatio];
			for (i = 0; i < totalRatio; i++)
			{
				lottery[i] = 0;
			}
			i = 0;
			foreach (ResultBaseAttributeQuery item in resultQueryDatas)
			{
				// 確率分だけ入れる
				for (j = 0; j < item.ratio; j++)
				{
					// 合計を超えるとき
					if (i >= totalRatio)
					{
						break;
					}

					lottery[i] = item.resultDinoAttributeId;
					i++;
				}
			}

			// Uniform slot pick; with rows of ratio 60 and 40 the first result comes out 60% of
			// the time.
			int ramdomResultBaseRatio = cRandom.Next(totalRatio);
			resultId = 0;

			if (lottery[ramdomResultBaseRatio] > 0)
			{
				resultId = lottery[ramdomResultBaseRatio];
			}

			return resultId;
		}

		/// <summary>
		/// ダイノメイト（ベース選択）
		/// </summary>
		/// <param name="baseDinosaurMasIdA"></param>
		/// <param name="baseDinosaurMasIdB"></param>
		/// <returns></returns>
		private static int RaffleBreedBaseDinosaurRaraLv(int baseDinosaurMasIdA, int baseDinosaurMasIdB, int eraId)
		{
			int resultId = 0;
			int i;
			int j;

			List<ResultBaseLvQuery> resultQueryDatas = new List<ResultBaseLvQuery>();

			MasterDinosaur mDinosaurBaseA = DApiAccess.getMasterDinosaurFromId(baseDinosaurMasIdA, DApiReceiverData.dinosaurMasters);
			MasterDinosaur mDinosaurBaseB = DApiAccess.getMasterDinosaurFromId(baseDinosaurMasIdB, DApiReceiverData.dinosaurMasters);

			// Parent rarities are ordered larger first, and each breed rarity row is reordered and
			// written back the same way before matching.
			int mDinosaurQuery1ARareLv = mDinosaurBaseA.rareLevel;
			int mDinosaurQuery2ARareLv = mDinosaurBaseB.rareLevel;
			exchange(ref mDinosaurQuery1ARareLv, ref mDinosaurQuery2ARareLv);

			BreedRareItem[] items;
			items = DApiReceiverData.masterBreedBase.breedRareItems;
			foreach (BreedRareItem item in items)
			{
				int a = item.unitDinoRareLvA;
				int b = item.unitDinoRareLvB;
				exchange(ref a, ref b);
				item.unitDinoRareLvA = a;
				item.unitDinoRareLvB = b;

				if (item.unitDinoRareLvA == mDinosaurQuery1ARareLv && item.unitDinoRareLvB == mDinosaurQuery2ARareLv)	// 属性を識別しベース確定している要素の抽出
				{
					ResultBaseLvQuery query = new ResultBaseLvQuery();
					{
						query.resultDinoRareLv = item.resultDinoRareLv;
						query.ratio = item.ratio;
					}

					resultQueryDatas.Add(query);
				}
			}

			int[] lottery = null;
			// Fixed 100 slots: a leftover share returns rarity 0, and ratios past 100 are cut off
			// by the cap.
			int totalRatio = 100; // %
			lottery = new int[totalRatio];
			for (i = 0; i < totalRatio; i++)
			{
				lottery[i] = 0;
			}
			i = 0;
			foreach (ResultBaseLvQuery item in resultQueryDatas)
			{
				// 確率分だけ入れる
				for (j = 0; j < item.ratio; j++)
				{
					// 合計を超えるとき
					if (i >= totalRatio)
					{
						break;
					}

					lottery[i] = item.resultDinoRareLv;
					i++;
				}
			}

			int ramdomResultBaseRatio = cRandom.Next(100);
			resultId = 0;

			if (lottery[ramdomResultBaseRatio] > 0)
			{
				resultId = lottery[ramdomResultBaseRatio];
			}

			return resultId;
		}

		private static void explorecampPreDetectSpecialSelect(ref List<ExplorecampPreDetect> preDetectResultData, int baseDinosaurMasId, int playerLv)
		{
			// 特殊配合はベース確定。
			foreach (MasterExBreedSpecial masterExBreedSpecial in DApiReceiverData.masterExBreedSpecials)
			{
				// Adds every creationFlag 2 item for the base from masters with a nonzero
				// specialCondition, unlike RaffleExploreCampSpecial, which keeps just one.
				if (masterExBreedSpecial.specialCondition == 0)
				{
					continue;
				}
				foreach (ExBreedSpecialItem exBreedSpecialItem in masterExBreedSpecial.exBreedSpecialItems)
				{
					if ((exBreedSpecialItem.creationFlag == 2)
						 && (exBreedSpecialItem.unitDinosaurMasIdA == baseDinosaurMasId))
					{
						ExplorecampPreDetect work = new ExplorecampPreDetect();
						{
							work.resultDinosaurMasId = masterExBreedSpecial.resultDinosaurMasId;
							work.ratio = exBreedSpecialItem.ratio;
						}

						preDetectResultData.Add(work);
					}
				}
			}
		}

		private static void explorecampPreDetectBaseSelect(ref List<ExplorecampPreDetect> preDetectResultData, int baseDinosaurMasId, int eraId, int playerLv)
		{
			int i, j;
			List<int> attributeIdLists = null;
			attributeIdLists = new List<int>();

			List<ResultBaseLvQuery> resultBaseLvQueryDatas = new List<ResultBaseLvQuery>();

			MasterDinosaur mDinosaurBaseA = DApiAccess.getMasterDinosaurFromId(baseDinosaurMasId, DApiReceiverData.dinosaurMasters);

			int mDinosaurBaseAttributeA = mDinosaurBaseA.dinosaurAttributeId;
			int mDinosaurBaseRareLvA = mDinosaurBaseA.rareLevel;

			// 属性に対して属性テーブルの抽選
			ExploreCampAttributeItem[] items;
			items = DApiReceiverData.masterExCampBase.exploreCampAttributeItems;
			foreach (ExploreCampAttributeItem item in items)
			{
				// Collects each attribute the base can reach with a positive ratio; era exclusions
				// are not applied here.
				if (item.unitDinoAttributeId == mDinosaurBaseAttributeA && item.ratio > 0)	// 属性を識別しベース確定している要素の抽出
				{
					attributeIdLists.Add(item.resultDinoAttributeId);
				}
			}

			// レアリティそのままは確定。
			ExploreCampRareItem[] rareItems;
			rareItems = DApiReceiverData.masterExCampBase.exploreCampRareItems;
			foreach (ExploreCampRareItem item in rareItems)
			{
				// ベースのダイノくんのレア度判定
				if (item.unitDinoRareLv == mDinosaurBaseRareLvA)
				{
					// Rows are kept even with ratio 0; explorecampPreDetectBornCheckRareLv then
					// returns 0 for that rarity and such dinosaurs are left out.
					ResultBaseLvQuery work = new ResultBaseLvQuery();
					{
						work.resultDinoRareLv = item.resultDinoRareLv;
						work.ratio = item.ratio;
					}
					resultBaseLvQueryDatas.Add(work);
				}
			}

			// 種族配合を作る。
			List<MasterDinosaur> mDinosaurs = null;
			// Every era dinosaur outside specialCondition 2, at any rarity, is tested: it needs a
			// reachable attribute and a rarity with positive weight, and it takes that rarity's
			// weight.
			mDinosaurs = explorecampPreDetectSelectCandidacyDinosaur(eraId, playerLv);
			foreach (var item in mDinosaurs)
			{
				// 属性はこの種族のどれに当てはまるか、
				bool result = explorecampPreDetectBornCheckAttr(attributeIdLists, item.dinosaurAttributeId);
				int ratio = explorecampPreDetectBornCheckRareLv(resultBaseLvQueryDatas, item.rareLevel);

				if (result && ratio > 0)
				{
					ExplorecampPreDetect work = new ExplorecampPreDetect();
					{
						work.resultDinosaurMasId = item.id;
						work.ratio = ratio;
					}
					preDetectResultData.Add(work);
				}
			}
		}

		private static bool explorecampPreDetectBornCheckAttr(List<int> attributeIdLists, int attriId)
		{
			// True when attriId appears in the list; an empty list always gives false.
			bool ret = false;
			foreach (var item in attributeIdLists)
			{
				if (item == attriId)
				{
					ret = true;
					break;
				}
			}

			return ret;
		}

		private static int explorecampPreDetectBornCheckRareLv(List<ResultBaseLvQuery> resultBaseLvQueryDatas, int rareLv)
		{
			// Returns the ratio of the first row at this rarity, or 0 when none matches, so absent
			// and zero-weight rarities look the same to the caller.
			int ret = 0;
			foreach (var item in resultBaseLvQueryDatas)
			{
				if (item.resultDinoRareLv == rareLv)
				{
					ret = item.ratio;
					break;
				}
			}

			return ret;
		}

		// 入れ替え
		private static void exchange(ref int a, ref int b)
		{
			// Leaves the larger value in a: (3, 7) becomes (7, 3); equal values stay as they are.
			if (b > a)
			{
				int temp = b;
				b = a;
				a = temp;
			}
		}

		// ダイノメイトの最小値の変更。
		private static void MinExchange(ref int a, ref int b)
		{
			// Leaves the smaller value in a: (7, 3) becomes (3, 7); the opposite order to
			// exchange.
			if (a > b)
			{
				int temp = b;
				b = a;
				a = temp;
			}
		}

		/// <summary>
		/// 種族リスト作成
		/// </summary>
		/// <param name="mDinosaurAttributeId"></param>
		/// <param name="mDinosaurRareLv"></param>
		private static int selectDinosaur(int mDinosaurAttributeId, int mDinosaurRareLv, int eraId, int playerLv)
		{
			string message;
			int resultDinoMasId = 0;

			// Starts from the era's default id, which is returned when both candidate searches
			// come back empty.
			switch (eraId)
			{
				case 1:
					resultDinoMasId = 1;
					break;
				case 2:
					resultDinoMasId = 18;
					break;
				default:
					resultDinoMasId = 51;
					break;
			}

			//種族判定
			List<int> mDinosaurMasIds = null;

			mDinosaurMasIds = selectCandidacyDinosaur(mDinosaurAttributeId, mDinosaurRareLv, eraId, playerLv);
			// Uniform pick among all era dinosaurs matching the rolled attribute and rarity.
			if (mDinosaurMasIds.Count > 0)
			{
				int ramdomCandidacyDinosaur = cRandom.Next(mDinosaurMasIds.Count);
				resultDinoMasId = mDinosaurMasIds[ramdomCandidacyDinosaur];
			}
			else
			{
				// ランダムだからもう一度繰り返し繰り返し
				message = String.Format("nodata retry resultDinoMasId   mDinosaurAttributeId:{0} mDinosaurRareLv{1} eraId{2} playerLv{3}", mDinosaurAttributeId, mDinosaurRareLv, eraId, playerLv);

				mDinosaurMasIds = null;

				// Retries with attribute 1 at one rarity lower, e.g. attribute 4 at rarity 3 with
				// no match tries attribute 1 at rarity 2; if that is empty too the era default
				// stays.
				mDinosaurMasIds = selectCandidacyDinosaur(1, mDinosaurRareLv - 1, eraId, playerLv);
				if (mDinosaurMasIds.Count > 0)
				{
					int ramdomCandidacyDinosaur = cRandom.Next(mDinosaurMasIds.Count);
					resultDinoMasId = mDinosaurMasIds[ramdomCandidacyDinosaur];
				}
			}

			message = String.Format("last result resultDinoMasId   id:{0}", resultDinoMasId);
			return resultDinoMasId;
		}

		/// <summary>
		/// 種族リスト作成
		/// </summary>
		/// <param name="mDinosaurAttributeId"></param>
		/// <param name="mDinosaurRareLv"></param>
		private static List<int> selectCandidacyDinosaur(int mDinosaurAttributeId, int mDinosaurRareLv, int eraId, int playerLv)
		{
			// 特例で、伝説レアは必ずレアになる。
			if (mDinosaurRareLv == 5)
			{
				// Any rarity 5 request searches attribute 8, whatever attribute was rolled.
				mDinosaurAttributeId = 8;
			}

			// 使う時代以外、確定したレアリティ、属性判定以外は除く。
			// さらに基本リストは、特殊配合で作ることはないのでさらに除く。
			string message;
			List<int> mDinosaurMasIds = new List<int>();
			// Ids come out in master list order, and rows with specialCondition 2 are never
			// candidates.
			IEnumerable<MasterDinosaur> contents = DApiReceiverData.dinosaurMasters.Where(p => p.eraId == eraId && p.dinosaurAttributeId == mDinosaurAttributeId && p.rareLevel == mDinosaurRareLv && p.specialCondition != 2);
			foreach (MasterDinosaur content in contents)
			{
				mDinosaurMasIds.Add(content.id);
				message = String.Format("result mDinosaurQuery   id:{0} name:{1}", content.id, content.name);
			}

			return mDinosaurMasIds;
		}


		/// <summary>
		/// エクスプローラーベースキャンプの報酬取得専用
		/// </summary>
		/// <param name="mDinosaurAttributeId"></param>
		/// <param name="mDinosaurRareLv"></param>
		/// <returns></returns>
		private static List<int> selectRewardBaseExploreCampDinosaur(int mDinosaurAttributeId, int mDinosaurRareLv, int eraId)
		{
			// 使う時代以外、確定したレアリティ、属性判定以外は除く。
			// さらに基本リストは、特殊配合で作ることはないのでさらに除く。
			string message;
			List<int> mDinosaurMasIds = new List<int>();
			// Same filter as selectCandidacyDinosaur, but without the rarity 5 attribute override.
			IEnumerable<MasterDinosaur> contents = DApiReceiverData.dinosaurMasters.Where(p => p.eraId == eraId && p.dinosaurAttributeId == mDinosaurAttributeId && p.rareLevel == mDinosaurRareLv && p.specialCondition != 2);
			foreach (MasterDinosaur content in contents)
			{
				mDinosaurMasIds.Add(content.id);
				message = String.Format("result mDinosaurQuery   id:{0} name:{1}", content.id, content.name);
			}

			return mDinosaurMasIds;
		}

		private static List<MasterDinosaur> explorecampPreDetectSelectCandidacyDinosaur(int eraId, int playerLv)
		{
			// レアリティの制限は何もせず、通常と特殊配合をのぞく。
			List<MasterDinosaur> masterDinosaurs = new List<MasterDinosaur>();

			// No rarity or attribute filter here; only the era and the specialCondition 2
			// exclusion apply.
			IEnumerable<MasterDinosaur> contents = DApiReceiverData.dinosaurMasters.Where(p => p.eraId == eraId && p.specialCondition != 2);

			foreach (MasterDinosaur content in contents)
			{
				masterDinosaurs.Add(content);
			}

			return masterDinosaurs;
		}


		// テストコード
		public static void selectDinosaurTest()
		{
			// Both results are discarded; each call still consumes draws from the shared
			// generator.
			selectDinosaur(4, 3, 1, 3);
			selectDinosaur(5, 4, 1, 3);
		}

	}
}

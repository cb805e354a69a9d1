/*
 * Turns one machine's counter and setup history into machining-record rows.
 * GetMachiningRecordContext builds one row per time period, while GetProgramMachiningRecord and
 * the search methods build one row per program segment. GetCountRecord reads counter rows joined
 * to their timestamps and puts the nearest earlier row in front. GetMachiningResultBoth turns each
 * pair of neighbouring rows into an interval with deltas and running totals. Callers group those
 * intervals, add user-entered defects, take plans from work plans and reduce cycle times to an
 * average and median. The instance caches its page options, SetChInfo and WorkTime and reuses
 * them, and two methods overwrite the shared CountType field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NCMonitorMVC.Models;
using System.Text.RegularExpressions;

namespace NCMonitorMVC.Services
{
	// 加工記録テーブル作成用

	public class MachiningRecordService
	{
		// コンストラクター
		public MachiningRecordService(int id, DateTimeOffset Start, DateTimeOffset End, TimeSpan Span)
		{
			// Keeps the window bounds and period span and creates the progress and production-time
			// helpers for this machine. SetChInfo is left null, so CreateSetList loads setup
			// history on first use. Page settings are read last, so they replace the field
			// initialisers.
			this.MachineId = id;
			this.StartTime = new DateTimeOffset(Start.DateTime, Start.Offset);
			this.EndTime = new DateTimeOffset(End.DateTime, End.Offset);
			this.SpanTime = new TimeSpan(Span.Ticks);
			this.PrgressManSvs = new ProgressManagementService(this.MachineId);
			this.SetChInfo = null;
			this.PrdTimeSv = new ProductionTimeService(this.MachineId);
			this.ReadPageSettingData();
		}

		// コンストラクター (one period over the whole window, as the search uses it)
		public MachiningRecordService(int id, DateTimeOffset Start, DateTimeOffset End) : this(id, Start, End, End - Start)
		{
		}

		// コンストラクター
		public MachiningRecordService()
		{
			// This constructor leaves PrgressManSvs null and StartTime, EndTime and SpanTime at
			// their default values; with id 0, CreateMachinInfo returns -1 until another id is
			// assigned.
			this.MachineId = 0;
			this.ReadPageSettingData();
			this.PrdTimeSv = new ProductionTimeService(MachineId);

		}
		// 機械情報の設定
		public int SetMachinInfo(MachineName Machine)
		{
			// Accepts only the machine this instance was built for: a different id returns -1 and
			// changes nothing. After a match MachineName is set, so CreateMachinInfo skips its
			// database lookup when that name is not null.
			if (this.MachineId != Machine.machine_id)
				return -1;
			this.MachineId = Machine.machine_id;
			this.MachineName = Machine.macine_name;
			this.GroupName = Machine.group_name;
			this.Gropu2Name = Machine.group2_name;
			return 1;
		}

		// 補正値読込
		protected void ReadPageSettingData()
		{
			// Every option is read with 0 as the default argument and stored only when the value
			// is non-negative. A negative value keeps the field initialiser, for example
			// DecDefecttive 1 or MaxBarchTime 10.
			PageSettingService PageSetting = new PageSettingService();
			int val = PageSetting.GetItemSetting("MachiningRecCountType", 0);
			if (val >= 0)
				this.CountType = val;
			val = PageSetting.GetItemSetting("MachiningRecCountDec", 0);
			if (val >= 0)
				this.CountDec = val;
			val = PageSetting.GetItemSetting("MachiningRecCountRes", 0);
			if (val >= 0)
				this.CountRes = val;
			val = PageSetting.GetItemSetting("MachiningRecDecDefecttive", 0);
			if (val >= 0)
				this.DecDefecttive = val;
			val = PageSetting.GetItemSetting("MachiningRecCountDecDefect", 0);
			if (val >= 0)
				this.CountDecDefect = val;
			val = PageSetting.GetItemSetting("NCProcessDatetime", 0);
			if (val >= 0)
				this.NCProcessDatetime = val;
			val = PageSetting.GetItemSetting("NCProcessExpSpan", 0);
			if (val >= 0)
				this.NCProcessExpSpan = val;
			val = PageSetting.GetItemSetting("MachiningMinCycleTime", 0);
			if (val >= 0)
				this.MinCycleTime = val;
			val = PageSetting.GetItemSetting("MachiningMaxBarChangeTime", 0);
			if (val >= 0)
				this.MaxBarchTime = val;
			val = PageSetting.GetItemSetting("MachiningCycleTimeType", 0);
			if (val >= 0)
				this.CycleTimeType = val;
			val = PageSetting.GetItemSetting("MachiningRecCountPeriodType", 0);
			if (val >= 0)
				this.CountPeriodType = val;
		}

		// 稼働情報の設定
		public void SetWorkTime(worktime Worktime)
		{
			// Work hours given here let GetProgramMachiningRecord and GetMachiningRecordContext
			// skip the GetWorkTime lookup.
			this.WorkTime = Worktime;
		}
		// サイクルタイムタイプ取得
		public int GetDisplayCycleTimeType()
		{
			return this.CycleTimeType;
		}
 		// プログラムごとの加工記録
		public MachiningRecordContext GetProgramMachiningRecord()
		{
			// Returns null when the machine cannot be identified. The result is empty when there
			// is no setup history or the list cannot be built.
			if (this.CreateMachinInfo() < 0)
				return null;
			MachiningRecordContext Result = new MachiningRecordContext();

			this.CreateSetList();
			if (this.SetChInfo.Count == 0)
				return Result;

			// Setup changes inside the window split it into segments. Changes at t1 and t2 give
			// rows for StartTime–t1, t1–t2 and t2–EndTime, so the loop below makes one more row
			// than there are changes.
			IEnumerable<SettingChangeInfo> SetChangeList =
				this.SetChInfo.OrderBy(m => m.RecTime).Where(m => (m.RecTime >= this.StartTime) &&
													   (m.RecTime <= this.EndTime));

			List<SettingChangeInfo> SetList = new List<SettingChangeInfo>();
			try
			{
				// Materialising here runs the deferred ordering and filter; an exception returns
				// the empty result.
				SetList = SetChangeList.ToList();
			}
			catch (Exception)
			{
				return Result;
			}
			Result.SpanTime = this.SpanTime;
			DateTimeOffset RecStartTime = this.StartTime;
			DateTimeOffset RecEndTime;
			int prdCount = 0;

			int SetCnt = SetList.Count();
			RecStartTime = this.StartTime;
			MachiningResult PeriodStartTotalRec = new MachiningResult();
			for (int j = 0; j < SetCnt + 1; j++)
			{
				if (j < SetCnt)
				{
					RecEndTime = SetList.ElementAt(j).RecTime;
				}
				else
				{
					RecEndTime = this.EndTime;
				}
				// ここから
				this.CountType = 1;
				// CountType was just forced to 1, and the field keeps that value for later calls.
				// This makes GetMachiningResultBoth total only the counts inside the segment
				// rather than the raw counter reading. The end is pulled back one tick, so a
				// record stamped exactly at the next setup change falls into the next segment.
				List<MachiningResultBoth> PeriodList =
					this.GetMachiningResultBoth(RecStartTime, RecEndTime - new TimeSpan(1));
				// 開始と終了のレコード取得
				MachiningResultBoth StartRecord = null;
				MachiningResultBoth EndRecord = null;
				TimeSpan SsvAvg = new TimeSpan(0);
				TimeSpan SsvMed = new TimeSpan(0);
				prdCount = PeriodList.Count();
				if (prdCount > 0)
				{
					StartRecord = PeriodList.First();
					EndRecord = PeriodList.Last();
				}
				// A work plan that overlaps the segment supplies the target. When there is none
				// (-1), the preset recorded with the first interval is used, or 0 when the segment
				// has no intervals.
				int Preset = this.GetPlanCount(RecStartTime, RecEndTime);
				if (Preset < 0)
				{
					if (StartRecord != null && EndRecord != null)
					{
						Preset = StartRecord.TotalRec.Plan;
					}
					else
					{
						Preset = 0;
					}
				}
				// Dboard用の加工記録作成
				MachiningRecord CureMachiningRec =
					this.CreateMachiningRecord(RecStartTime, PeriodStartTotalRec, Preset);
				// CreateMachiningRecord ends the row at start plus SpanTime, so the segment end
				// replaces it. Plan is assigned again below because CreateMachiningRecord2 fills
				// it from progress info.
				CureMachiningRec.End_time = RecEndTime;
				Result.MachiningRecords.Add(CureMachiningRec);

				CureMachiningRec.CurrentResult.Plan = Preset;

				if (StartRecord != null && EndRecord != null)
				{
					// Work-hours mode (5) sums only intervals whose record time lies inside the
					// daily work window, so output recorded outside it is left out of the segment.
					if (this.CountPeriodType == 5)
					{
						worktime Worktime;
						if (this.WorkTime == null)
						{
							// 稼働開始、終了の取得
							if (this.PrgressManSvs.GetWorkTime(out Worktime) < 0)
								return null;
							this.WorkTime = Worktime;
						}
						else
						{
							Worktime = this.WorkTime;
						}
						List<TimeSpan> TimeList = new List<TimeSpan>();
						CureMachiningRec.CurrentResult.PassedTime = new TimeSpan(0);
						foreach (MachiningResultBoth prg in PeriodList)
						{
							bool WorkT = false;
							// A window whose start is before its end is a same-day shift:
							// 08:00–17:00 accepts 12:00 and rejects 18:00. A start after the end
							// crosses midnight: 22:00–06:00 accepts 23:00 and 05:00. Equal bounds
							// accept every record.
							if (Worktime.C_starttime < Worktime.C_endtime)
							{
								if (prg.RecTime.TimeOfDay >= Worktime.C_starttime)
								{
									if (prg.RecTime.TimeOfDay <= Worktime.C_endtime)
									{
										WorkT = true;
									}
								}
							}
							else if (Worktime.C_starttime > Worktime.C_endtime)
							{
								if (prg.RecTime.TimeOfDay >= Worktime.C_starttime ||
									prg.RecTime.TimeOfDay <= Worktime.C_endtime)
								{
									WorkT = true;
								}
							}
							else
							{  // 稼働開始＝終了（２４時間稼働）
								WorkT = true;
							}
							if (WorkT)
							{
								CureMachiningRec.CurrentResult.Defective += prg.CurrentRec.Defective;
								CureMachiningRec.CurrentResult.Actual += prg.CurrentRec.Actual;
								CureMachiningRec.CurrentResult.RunningTime += prg.CurrentRec.RunningTime;
								CureMachiningRec.CurrentResult.PassedTime += prg.CurrentRec.PassedTime;
								TimeList.Add(prg.CurrentRec.CycleTimeAvg);
							}
						}
						// The row begins when the first interval started running (its record time
						// minus its running time) and ends at the last record time.
						CureMachiningRec.Start_time = StartRecord.RecTime - StartRecord.CurrentRec.RunningTime;
						CureMachiningRec.End_time = EndRecord.RecTime;
						// A segment with a single interval whose total count is zero reports zero
						// running time.
						if(prdCount == 1 && EndRecord.TotalRec.Actual == 0)
						{
							CureMachiningRec.CurrentResult.RunningTime = new TimeSpan(0);
						}

						// Only the cycle times of intervals inside the work window feed the
						// statistics. CalAverageCycleTime returns 1 on every path, so these
						// assignments always run.
						if (this.CalAverageCycleTime(TimeList, out SsvAvg, out SsvMed) == 1)
						{
							CureMachiningRec.CurrentResult.CycleTimeAvg = SsvAvg;
							CureMachiningRec.CurrentResult.CycleTimeMed = SsvMed;
						}
					}
					else
					{
						// The default mode takes the last interval's running totals. Defects are
						// counter-drop defects plus the user-entered defects for the segment.
						// Actual is reduced by those user defects when DecDefecttive is 1.
						CureMachiningRec.CurrentResult.Defective = EndRecord.TotalRec.Defective;
						int Defect = this.GetDefectiveCount(RecStartTime, RecEndTime);
						CureMachiningRec.CurrentResult.Defective += Defect;

						CureMachiningRec.CurrentResult.Actual = EndRecord.TotalRec.Actual;
						if (this.DecDefecttive == 1)
							CureMachiningRec.CurrentResult.Actual -= Defect;

						CureMachiningRec.Start_time = StartRecord.RecTime - StartRecord.CurrentRec.RunningTime;
						CureMachiningRec.End_time = EndRecord.RecTime;
						CureMachiningRec.CurrentResult.RunningTime = EndRecord.TotalRec.RunningTime;

						if (prdCount  == 1 && EndRecord.TotalRec.Actual == 0)
						{
							CureMachiningRec.CurrentResult.RunningTime = new TimeSpan(0);
						}
						// Elapsed time comes from the progress service over the row's real start
						// and end, not from the sum of counter intervals.
						TimeSpan PassedTime = this.PrgressManSvs.GetRunningTime(CureMachiningRec.Start_time,
													CureMachiningRec.End_time, true);
						CureMachiningRec.CurrentResult.PassedTime = PassedTime;

						// The average and median are computed from every interval's cycle time in
						// the segment.
						IEnumerable<TimeSpan> TimeList = PeriodList.Select(a => a.CurrentRec.CycleTimeAvg);
						if (this.CalAverageCycleTime(TimeList, out SsvAvg, out SsvMed) == 1)
						{
							CureMachiningRec.CurrentResult.CycleTimeAvg = SsvAvg;
							CureMachiningRec.CurrentResult.CycleTimeMed = SsvMed;
						}
					}
				}
				// ここまでを期間ごとループ
				RecStartTime = RecEndTime;
			}
			return Result;
		}

		// 加工記録
		//【注意】関数内で呼び出す関数により、呼び出し時間limit=1sの場合呼び出しタイミングによっては
		//　　　　連続呼出の上アプリ内でExceptionが発生しTimeOutとなる場合がある。
		//　　　　その場合IFで10s以上待てばOK ※では本番では影響が無いと判断する
		//
		public MachiningRecordContext GetMachiningRecordContext()
		{
			// Returns null when the machine is unknown or the work hours cannot be read.
			// GetPiriodEndDaytime cuts the window into SpanTime periods. The interval list is
			// walked once: a new row opens whenever a record reaches the current period start, and
			// each row is closed by adding cycle-time statistics and user-entered defects.
			if (this.CreateMachinInfo() < 0)
				return null;
			MachiningRecordContext Result = new MachiningRecordContext();

			Result.SpanTime = this.SpanTime;
			// IsStartDatetime is true only when NCProcessDatetime is 1.
			Result.IsStartDatetime = (this.NCProcessDatetime == 1 ? true : false);

			worktime Worktime;
			if (this.WorkTime == null)
			{
				// 稼働開始、終了の取得
				if (this.PrgressManSvs.GetWorkTime(out Worktime) < 0)
					return null;
				this.WorkTime = Worktime;
			}
			else
			{
				Worktime = this.WorkTime;
			}

			DateTimeOffset StartDayTime = this.StartTime;
			DateTimeOffset EndDayTime = this.EndTime;
			// With NCProcessExpSpan 1 the window is widened. For spans of a day or more the start
			// moves to the work start on the same date; for shorter spans only seconds are
			// dropped. The end is then pushed out to a whole number of spans. Example: start
			// 08:10:30, end 10:00, span 1 h: the start becomes 08:10, 1 h 50 min is not whole, so
			// the end becomes 08:10 + 2 h = 10:10.
			if ( this.NCProcessExpSpan == 1 )
			{	// 設定時間より延長し次の設定時間にあわせる
				if (this.SpanTime >= new TimeSpan(24, 0, 0))
				{   // 24時間表示
					if (this.StartTime.TimeOfDay != Worktime.C_starttime)
					{	// 稼働開始時間から
						StartDayTime = StartDayTime - this.StartTime.TimeOfDay + Worktime.C_starttime;
					}
				}
				else
				{
					StartDayTime = StartDayTime - this.StartTime.TimeOfDay + new TimeSpan(this.StartTime.Hour,this.StartTime.Minute,0);
				}
				long x = (EndDayTime.Ticks - StartDayTime.Ticks) / this.SpanTime.Ticks;
				if ((EndDayTime.Ticks - StartDayTime.Ticks) % this.SpanTime.Ticks != 0)
				{
					TimeSpan ppt = new TimeSpan(this.SpanTime.Ticks * (x + 1));
					EndDayTime = StartDayTime.Add(ppt);
				}
			}
			// The counter query and the period splitting below both use these adjusted bounds.
			StartDayTime = this.PrdTimeSv.ChangeDSTDateTime(StartDayTime);
			EndDayTime = this.PrdTimeSv.ChangeDSTDateTime(EndDayTime);
			
			// The end is pulled back one tick as in GetProgramMachiningRecord: a record stamped
			// exactly at the window end would open a period past the end again and again.
			List<MachiningResultBoth> CountList =
				this.GetMachiningResultBoth(StartDayTime, EndDayTime - new TimeSpan(1));

			DateTimeOffset RecStartTime = StartDayTime;
			DateTimeOffset RecEndTime = EndDayTime;
			// With no intervals, a row is still made for every period, each taking the previous
			// row's totals. The seed row is never added to the result.
			if (CountList.Count() == 0)
			{
				MachiningResult tmpResult1 = new MachiningResult();
				tmpResult1.PassedTime = new TimeSpan(0);
				tmpResult1.RunningTime = new TimeSpan(0);
				MachiningRecord tmpRecord = this.CreateMachiningRecord(RecStartTime, tmpResult1, 0);
				while (RecEndTime > RecStartTime)
				{
					DateTimeOffset PiriodEndTime = this.GetPiriodEndDaytime(
							StartDayTime, EndDayTime, this.SpanTime,
							RecStartTime, Worktime.C_starttime);
					tmpRecord = this.CreateMachiningRecord2(RecStartTime, PiriodEndTime, tmpRecord.TotalResult, 0);
					RecStartTime = PiriodEndTime;
					Result.MachiningRecords.Add(tmpRecord);
				}
				return Result;
			}
			MachiningResult PeriodStartTotalRec;
			// With CountType 1 the totals start at zero; otherwise they start from the first
			// interval's total, which is then the raw counter reading. Running and passed times
			// start at zero in both cases.
			if (this.CountType == 1)
			{
				PeriodStartTotalRec = new MachiningResult();
			}
			else
			{
				PeriodStartTotalRec = CountList.First().TotalRec;
			}
			PeriodStartTotalRec.PassedTime = new TimeSpan(0);
			PeriodStartTotalRec.RunningTime = new TimeSpan(0);
			// This seed row is never added to the result. The first record at or after the start
			// makes the loop open a real period row from the seed's totals.
			MachiningRecord CureMachiningRec = this.CreateMachiningRecord(RecStartTime, PeriodStartTotalRec, 0);

			MachiningRecord PrevMachiningRec = null;
			TimeSpan PrevRunningTime = new TimeSpan(0);
			// Defect holds the user defects of the row being closed and dddefect their sum over
			// all closed rows. actual2 sums the defect counts given to closed rows and becomes
			// TotalResult.Defective. reNew is true when the row being closed received a counter
			// record, and false for empty periods opened in the same pass.
			int Defect = 0;
			int dddefect = 0;
			int actual2 = 0;
			int prevCount = 0;
			bool reNew = false;
			List<TimeSpan> TimeList = new List<TimeSpan>();
			TimeSpan SsvAvg = new TimeSpan(0);
			TimeSpan SsvMed = new TimeSpan(0);

			foreach (MachiningResultBoth CountRecord in CountList)
			{
				// The latest interval's preset total is kept and given to every newly opened row
				// as its plan.
				prevCount = CountRecord.TotalRec.Plan;
				if (CountRecord.RecTime >= RecStartTime)
				{	// 期間
					// A record may lie several periods past the current start. Each pass closes
					// the current row and opens the next, so periods without records still get
					// rows.
					while (CountRecord.RecTime >= RecStartTime)
					{
						if (PrevMachiningRec != null)
						{	// 退避データの計算
							// Closing a row: cycle-time statistics come from the intervals
							// collected for it, then its user-entered defects are added to the row
							// and to the running defect sums.
							if (this.CalAverageCycleTime(TimeList, out SsvAvg, out SsvMed) == 1)
							{
								CureMachiningRec.CurrentResult.CycleTimeAvg = SsvAvg;
								CureMachiningRec.CurrentResult.CycleTimeMed = SsvMed;
							}
							TimeList.Clear();

							Defect = GetDefectiveCount(CureMachiningRec.Start_time, CureMachiningRec.End_time);
							dddefect += Defect;
							CureMachiningRec.CurrentResult.Defective += Defect;
							actual2 += CureMachiningRec.CurrentResult.Defective;
							CureMachiningRec.TotalResult.Defective = actual2;
							// When defects are deducted, a row that received intervals subtracts
							// the summed user defects from its total Actual. An empty period
							// opened in the same pass subtracts the running defect sum actual2
							// instead.
							if (this.DecDefecttive == 1)
							{
								CureMachiningRec.CurrentResult.Actual -= Defect;
								if (reNew)
								{
									CureMachiningRec.TotalResult.Actual -= dddefect;
								}
								else
								{
									CureMachiningRec.TotalResult.Actual -= actual2;
								}
							}
						}
						// PrevMachiningRec keeps the row just closed, so running time that started
						// before the boundary can be moved back to it below.
						PrevMachiningRec = CureMachiningRec;
						DateTimeOffset PiriodEndTime = this.GetPiriodEndDaytime(
								StartDayTime, EndDayTime, this.SpanTime,
								RecStartTime, Worktime.C_starttime);
						// The new row takes the closed row's totals and the latest preset, and its
						// progress-service passed time is added to the running total.
						CureMachiningRec = this.CreateMachiningRecord2(RecStartTime, PiriodEndTime, 
							CureMachiningRec.TotalResult, prevCount);

						RecStartTime = PiriodEndTime;
						reNew = false;

						CureMachiningRec.TotalResult.PassedTime += CureMachiningRec.CurrentResult.PassedTime;
						Result.MachiningRecords.Add(CureMachiningRec);
					}
					// When the interval ending at this record ran longer than the time since the
					// row opened, the excess belongs to the earlier period. Example: the row opens
					// at 10:00 and a record at 10:05 has 8 min running, giving 3 min. That 3 min
					// is removed here; the full 8 min is added below, leaving 5 min. The 3 min is
					// credited to the previous row when it is shorter than that row's length.
					TimeSpan FromLastTotalRunningTime = CountRecord.CurrentRec.RunningTime -
								(CountRecord.RecTime - CureMachiningRec.Start_time);
					if (FromLastTotalRunningTime.Ticks > 0)
					{
						PrevRunningTime = FromLastTotalRunningTime;
						if (CureMachiningRec != null)
						{
							CureMachiningRec.CurrentResult.RunningTime -= FromLastTotalRunningTime;

							TimeSpan PrevPeriodRunningTime = PrevMachiningRec.End_time - PrevMachiningRec.Start_time;
							if (FromLastTotalRunningTime < PrevPeriodRunningTime)
							{
								PrevMachiningRec.TotalResult.RunningTime += FromLastTotalRunningTime;
								PrevMachiningRec.CurrentResult.RunningTime += FromLastTotalRunningTime;
							}
						}
					}
				}
				reNew = true;
				// Work-hours mode adds the interval to both current and total values, but only
				// inside the work window; the default mode takes totals straight from the
				// interval.
				if (this.CountPeriodType == 5)
				{
					bool WorkT = false;
					if (Worktime.C_starttime < Worktime.C_endtime)
					{
						if (CountRecord.RecTime.TimeOfDay >= Worktime.C_starttime)
						{
							if (CountRecord.RecTime.TimeOfDay <= Worktime.C_endtime)
							{
								WorkT = true;
							}
						}
					}
					else if (Worktime.C_starttime > Worktime.C_endtime)
					{
						if (CountRecord.RecTime.TimeOfDay >= Worktime.C_starttime ||
							CountRecord.RecTime.TimeOfDay <= Worktime.C_endtime)
						{
							WorkT = true;
						}
					}
					else
					{  // 稼働開始＝終了（２４時間稼働）
						WorkT = true;
					}
					if (WorkT)
					{
						CureMachiningRec.CurrentResult.Actual += CountRecord.CurrentRec.Actual;
						CureMachiningRec.CurrentResult.RunningTime += CountRecord.CurrentRec.RunningTime;
						CureMachiningRec.CurrentResult.Defective += CountRecord.CurrentRec.Defective;
						TimeList.Add(CountRecord.CurrentRec.CycleTimeAvg);

						CureMachiningRec.TotalResult.Actual += CountRecord.CurrentRec.Actual;
						CureMachiningRec.TotalResult.Defective += CountRecord.CurrentRec.Defective;
						CureMachiningRec.TotalResult.RunningTime += CountRecord.CurrentRec.RunningTime;
					}
				}
				else
				{
					CureMachiningRec.CurrentResult.Actual += CountRecord.CurrentRec.Actual;
					CureMachiningRec.CurrentResult.RunningTime += CountRecord.CurrentRec.RunningTime;
					CureMachiningRec.CurrentResult.Defective += CountRecord.CurrentRec.Defective;
					TimeList.Add(CountRecord.CurrentRec.CycleTimeAvg);

					CureMachiningRec.TotalResult.Actual = CountRecord.TotalRec.Actual;
					CureMachiningRec.TotalResult.Defective = CountRecord.TotalRec.Defective;

					// The running total is the interval's total minus the last carried-over
					// running time, and it is left unchanged when that difference would not be
					// positive.
					if (CountRecord.TotalRec.RunningTime > PrevRunningTime)
					{
						CureMachiningRec.TotalResult.RunningTime = CountRecord.TotalRec.RunningTime - PrevRunningTime;
					}
				}
			}
			// After the last record, the open row is closed as in the loop. Here actual2 grows
			// by the row's defect count as in the loop, and total Actual is reduced by dddefect.
			Defect = GetDefectiveCount(CureMachiningRec.Start_time, CureMachiningRec.End_time);
			dddefect += Defect;
			CureMachiningRec.CurrentResult.Defective += Defect;
			actual2 += CureMachiningRec.CurrentResult.Defective;
			CureMachiningRec.TotalResult.Defective = actual2;

			if (this.DecDefecttive == 1)
			{
				CureMachiningRec.CurrentResult.Actual -= Defect;
				CureMachiningRec.TotalResult.Actual -= dddefect;
			}

			if (this.CalAverageCycleTime(TimeList, out SsvAvg, out SsvMed) == 1)
			{
				CureMachiningRec.CurrentResult.CycleTimeAvg = SsvAvg;
				CureMachiningRec.CurrentResult.CycleTimeMed = SsvMed;
			}
			TimeList.Clear();
			// Periods between the last record and the window end get rows that carry the totals
			// forward, each closed at once with its user-entered defects.
			if (RecStartTime < RecEndTime)
			{
				while (RecEndTime > RecStartTime)
				{
					DateTimeOffset PiriodEndTime = this.GetPiriodEndDaytime(
							StartDayTime, EndDayTime, this.SpanTime,
							RecStartTime, Worktime.C_starttime);
					CureMachiningRec = this.CreateMachiningRecord2(RecStartTime, PiriodEndTime, 
												CureMachiningRec.TotalResult, prevCount);
					RecStartTime = PiriodEndTime;

					CureMachiningRec.TotalResult.PassedTime += CureMachiningRec.CurrentResult.PassedTime;
					Result.MachiningRecords.Add(CureMachiningRec);

					Defect = this.GetDefectiveCount(CureMachiningRec.Start_time, CureMachiningRec.End_time);
					dddefect += Defect;
					CureMachiningRec.CurrentResult.Defective += Defect;
					actual2 += CureMachiningRec.CurrentResult.Defective;
					CureMachiningRec.TotalResult.Defective = actual2;
					if (this.DecDefecttive == 1)
					{
						CureMachiningRec.CurrentResult.Actual -= Defect;
						CureMachiningRec.TotalResult.Actual -= actual2;
					}
				}
			}
			return Result;
		}
		// 終日の生産数を取得
		public int GetTotalCount()
		{
			// Sums the counter steps across the window, including the step from the earlier
			// baseline row that GetCountRecord puts in front. The first row is its own baseline
			// and adds nothing.
			int TotalCount = 0;
			List<cntrecordTime> data;
			if(this.GetCountRecord(this.StartTime, this.EndTime, out data) < 0)
				return -1;
            int dataCount = data.Count();

			int prevCount = 0;
			int nextCount;
			int workCount;
            int recordCount = 0;
			foreach( var item in data)
			{
				if(recordCount == 0)
				{
					prevCount = item.C_count;
				}
				nextCount = item.C_count;
				workCount = nextCount - prevCount;
				// A drop to a non-zero value adds 0 when CountDec is 0, and a reset to zero adds 0
				// when CountRes is 0. Any other drop adds its negative step: with CountDec 1, 100
				// then 40 adds -60.
				if( workCount <= 0 )
				{
					if( this.CountDec == 0 && nextCount != 0)
					{
						workCount = 0;
					}
					else if(this.CountRes == 0 && nextCount == 0)
					{
						workCount = 0;
					}
				}
				TotalCount += workCount;
				prevCount = nextCount;
                recordCount++;
			}
			// Negative sums are clamped to 0.
			if (TotalCount < 0)
				TotalCount = 0;
			return TotalCount;

		}
		// サイクルタイムの平均、中央値
		protected int CalAverageCycleTime(IEnumerable<TimeSpan> TimeList, out TimeSpan Average, out TimeSpan Median)
		{
			// Returns 1 on every path; outputs stay zero when no usable cycle times remain.
			// MinCycleTime and MaxBarchTime are seconds turned into ticks at 10,000,000 per
			// second.
			Average = new TimeSpan(0);
			Median = new TimeSpan(0);
			int cnt = TimeList.Count();
			if (TimeList.Count() == 0)
				return 1;

			// サイクルタイムの設定範囲以下を除去する  ver2.1.0.0
			long minCT = this.MinCycleTime * (long)10000000;
			// Cycle times at or below MinCycleTime are dropped before any statistic is taken.
			var A = TimeList.Where(a => a.Ticks > minCT).OrderBy(a => a.Ticks);
				
			int Count = A.Count();
			if (Count == 0)
				return 1;
			TimeSpan Md1,Md2;
			this.GetMedianTime(A, out Md1);
			Median = Md1;

			Average = new TimeSpan((long)A.Average(p => (long)p.Ticks));
			// With four or more values, times at or above the upper-half median plus MaxBarchTime
			// are dropped and both statistics are recomputed. Example: 60, 61, 62, 63 and 200 s
			// with MaxBarchTime 10: the upper half 63 and 200 has median 131.5, giving a limit of
			// 141.5. Dropping 200 leaves median 61.5 and average 61.5.
			if (Count < 4)
				return 1;
			this.GetMedianTime(A.Take((Count / 2)), out Md1);
			this.GetMedianTime(A.Skip((Count / 2) + (Count % 2)), out Md2);
			long comp = Md2.Ticks + this.MaxBarchTime * (long)10000000;
			var B = A.Where(a => a.Ticks < comp).OrderBy(a => a.Ticks);

            if(Count != B.Count())
			{
				this.GetMedianTime(B, out Md1);
				Median = Md1;

				Average = new TimeSpan((long)B.Average(p => (long)p.Ticks));
			}
			return 1;
		}
		// サイクルタイムの中央値を求める★
		protected int GetMedianTime(IEnumerable<TimeSpan> TimeList, out TimeSpan Median)
		{
			// Returns -1 for empty input; otherwise it sorts and returns the middle index. An even
			// count averages the two middle ticks: 60, 62, 64, 66 gives 63.
			Median = new TimeSpan(0);
			int cnt = TimeList.Count();
			if (cnt == 0)
				return -1;
			int mid = (cnt / 2);
			if ((cnt % 2) == 1 || cnt == 1)
			{
				Median = TimeList.OrderBy(p => p.Ticks).ElementAt(mid);
			}
			else
			{
				long summid = (TimeList.OrderBy(p => p.Ticks).ElementAt(mid).Ticks +
							 TimeList.OrderBy(p => p.Ticks).ElementAt(mid - 1).Ticks) / 2;
				Median = new TimeSpan(summid);
			}
			return mid;
		}

 		// 加工記録の１行データ作成
		private MachiningRecord CreateMachiningRecord(DateTimeOffset StartDayTime, MachiningResult StartTotalRec, int Preset = 0)
		{
			// 集計期間終了時間を計算
			DateTimeOffset EndDayTime = StartDayTime + this.SpanTime;
			// The period end is start plus SpanTime after DST adjustment; everything else is done
			// by CreateMachiningRecord2.
			EndDayTime = this.PrdTimeSv.ChangeDSTDateTime(EndDayTime);
			return this.CreateMachiningRecord2(StartDayTime, EndDayTime, StartTotalRec, Preset);
		}

		// 加工記録の１行データ作成２
		private MachiningRecord CreateMachiningRecord2(DateTimeOffset StartDayTime, DateTimeOffset EndDayTime, 
									MachiningResult StartTotalRec, int Preset = 0)
		{
			// Current results start empty, totals start from StartTotalRec, and the label is the
			// program active at the period start.
			MachiningRecord Record = new MachiningRecord();
			MachiningResult CurMResult = new MachiningResult();
			MachiningResult TotalMResult = new MachiningResult(StartTotalRec);
			Record.CurrentResult = CurMResult;
			Record.TotalResult = TotalMResult;
			Record.machine_id = this.MachineId;
			Record.machine_name = this.MachineName;
			Record.machine_group = this.GroupName;
			Record.machine_group2 = this.Gropu2Name;
			Record.Start_time = StartDayTime;
			Record.End_time = EndDayTime;
			string prName = this.GetProgramName(StartDayTime);
			Record.work_name = prName;
			int PlanCount = 0;
			// A positive Preset is passed to the progress service as the plan; zero or a negative
			// value is passed as 0.
			if (Preset > 0)
			{
				PlanCount = Preset;
			}
			// Plan,Actual,PassTimeを求める
			TimeSpan SpanTime = EndDayTime - StartDayTime;
			ProgressInfo2 Progress = this.PrgressManSvs.GetProgressInfoRec(PlanCount, StartDayTime, SpanTime);
			// Negative plan values from the progress info become 0.
			CurMResult.Plan = (Progress.UnitCount < 0) ? 0 : Progress.UnitCount;
			TotalMResult.Plan = (Progress.CurTotalCount < 0) ? 0 : Progress.CurTotalCount;
			// With defect deduction on, carried defects are added back into total Actual and the
			// defect total is cleared; the closing steps then subtract defects again.
			if (this.DecDefecttive == 1 && TotalMResult.Defective != 0)
			{
				TotalMResult.Actual += TotalMResult.Defective;
				TotalMResult.Defective = 0;
			}
			Record.CurrentResult.PassedTime = Progress.UnitRunTime;
			return Record;
		}
		// 集計期間の終了時間を求める
		private DateTimeOffset GetPiriodEndDaytime(DateTimeOffset RecStart, DateTimeOffset RecEnd, TimeSpan PeriodSpan,
							DateTimeOffset PeriodStart, TimeSpan WorkStart)
		{
			// Only the first period (PeriodStart equal to RecStart) is shortened to reach a
			// work-start boundary. Later periods are PeriodStart plus PeriodSpan through
			// GetDSTDateTime, and any end past RecEnd is clamped to RecEnd.
			DateTimeOffset EndTime;

			if (RecStart == PeriodStart)
			{	// 先頭レコード
				if (RecStart.TimeOfDay != WorkStart)
				{   // 稼働開始時の集計期間
					// A work start earlier in the day than RecStart moves to the next day: start
					// 09:00 with work start 08:00 gives 08:00 the next day. Example for a short
					// span: start 06:30, work start 08:00, span 1 h. The gap is 1.5 h, 1.5 h mod 1
					// h is 30 min, so the first period lasts 30 minutes.
					EndTime = RecStart - RecStart.TimeOfDay + WorkStart;
					if (EndTime < RecStart)
					{	// 時間が過去であれば集計期間が最短のものになるように調整
						EndTime = EndTime.AddDays(1);
					}
					if (PeriodSpan < new TimeSpan(24, 0, 0))
					{
						TimeSpan tmpRecEnd = EndTime.DateTime - RecStart.DateTime;
						TimeSpan ppt = new TimeSpan(tmpRecEnd.Ticks % PeriodSpan.Ticks);
						if (ppt.Ticks == 0)
							ppt = PeriodSpan;
						EndTime = this.PrdTimeSv.GetDSTDateTime(RecStart, ppt);
					}
					else
					{
						EndTime = this.PrdTimeSv.ChangeDSTDateTime(EndTime);
					}
				}
				else
				{
					EndTime = this.PrdTimeSv.GetDSTDateTime(PeriodStart, PeriodSpan);
				}
			}
			else
			{
				EndTime = this.PrdTimeSv.GetDSTDateTime(PeriodStart, PeriodSpan);
			}
			// タイムゾーン、DSTを考慮し時刻を調整
			 if (RecEnd < EndTime)
			{
				EndTime = this.PrdTimeSv.ChangeDSTDateTime(RecEnd);
			}
			return EndTime;
		}
		// カウント記録テーブルから分単位の生産数等を求める
		private List<MachiningResultBoth> GetMachiningResultBoth(DateTimeOffset Start, DateTimeOffset End)
		{
			// Each output covers the time from the previous counter row to the current one, so n
			// rows give n-1 intervals. The baseline row that GetCountRecord puts before Start
			// supplies the first delta.
			List<MachiningResultBoth> RecordList = new List<MachiningResultBoth>();

			List<cntrecordTime> CountList;
			this.GetCountRecord(Start, End, out CountList);

			// 差分計算
			TimeSpan PrevPassedTime = new TimeSpan(0);
			TimeSpan PrevTotalRunningTime = new TimeSpan(0);
			int PrevTotalCount = 0;
			int PrevDefectTotal = 0;
			int cntCount = CountList.Count();
			for (int index = 1; index < cntCount; index++)
			{
				MachiningResult CurrentResult = new MachiningResult();
				MachiningResult TotalResult = new MachiningResult();
				MachiningResultBoth MResult = new MachiningResultBoth();

				CurrentResult.Plan = 0;
				cntrecordTime PrevItem = CountList.ElementAt(index - 1);
				cntrecordTime CurrItem = CountList.ElementAt(index);

				MResult.RecTime = CurrItem.C_time;
				// Counter drops follow the same CountDec and CountRes rules as GetTotalCount. When
				// neither applies and CountDecDefect is non-zero, the drop also counts as defects:
				// 50 then 45 gives Count -5 and Defective 5.
				CurrentResult.Count = CurrItem.C_count - PrevItem.C_count;
				if (CurrentResult.Count <= 0)
				{	// 減少値は加算しない
					if (this.CountDec == 0 && CurrItem.C_count != 0)
					{
						CurrentResult.Count = 0;
					}
					// 0に戻った時（リセット）は0になる
					else if (this.CountRes == 0 && CurrItem.C_count == 0)
					{
						CurrentResult.Count = 0;
					}
					else if (this.CountDecDefect != 0)
					{
						CurrentResult.Defective = -(CurrentResult.Count);
					}
				}
				// TotalCountの場合 for dobard
				CurrentResult.PassedTime = CurrItem.C_time - PrevItem.C_time;
				CurrentResult.CycleTimeAvg = CurrItem.C_cycletime;
				// The first interval is trimmed to start at Start when its baseline row is older:
				// baseline 09:50, Start 10:00 and record 10:07 give 7 min.
				if (index == 1 && PrevItem.C_time < Start)
				{	// 集計期間開始時刻前のレコードがある場合は、開始時刻からの稼動時間を計算
					CurrentResult.PassedTime -= (Start - PrevItem.C_time);
				}
				CurrentResult.RunningTime = CurrentResult.PassedTime;

				// When serial numbers are not consecutive, running time comes from the
				// running-time readings rather than the clock gap, and the cycle time is cleared.
				if (CurrItem.C_sno - PrevItem.C_sno != 1)
				{   // 途中経緯が飛んでいる
					TimeSpan? PrevTime;
					PrevTime = null;
					// For the first interval, the earlier reading is the first status-row running
					// time after Start. If there is none, running time is zero.
					if (index == 1 && PrevItem.C_time < Start)
					{
						TimeSpan tm1 = this.GetStrtRunningTime(Start, CurrItem.C_time);
						if (tm1.Ticks > 0)
						{
							PrevTime = tm1;
						}
						else
						{
							CurrentResult.RunningTime = new TimeSpan(0);
						}
					}
					else
					{
						PrevTime = PrevItem.C_runningtime;
					}
					if (CurrItem.C_runningtime != null && PrevTime != null)
					{
						// A negative difference means the reading restarted, so the current
						// reading is used. The result replaces running time only when it is
						// shorter than the passed time.
						TimeSpan tm1 = (TimeSpan)CurrItem.C_runningtime - (TimeSpan)PrevTime;
						if (tm1.Ticks < 0)
						{
							tm1 = (TimeSpan)CurrItem.C_runningtime;
						}
						if (tm1 < CurrentResult.PassedTime)
						{
							CurrentResult.RunningTime = tm1;
						}
					}
					CurrentResult.CycleTimeAvg = new TimeSpan(0);
				}
				PrevTotalCount += CurrentResult.Count;
				PrevPassedTime += CurrentResult.PassedTime;
				PrevTotalRunningTime += CurrentResult.RunningTime;
				PrevDefectTotal += CurrentResult.Defective;

				// TotalCountの場合 for dobard
				TotalResult.Count = CurrItem.C_count;
				// With CountType 1 the total count is the sum of deltas inside the range;
				// otherwise it is the raw counter reading.
				if (this.CountType == 1)
				{
					TotalResult.Count = PrevTotalCount;
				}
				TotalResult.PassedTime = PrevPassedTime;
				TotalResult.RunningTime = PrevTotalRunningTime;
				TotalResult.Defective = PrevDefectTotal;

				CurrentResult.Actual = CurrentResult.Count;
				TotalResult.Actual = TotalResult.Count;
				// The total plan is filled only when the counter row recorded a preset.
				if (CurrItem.C_preset != null)
				{	// preset_count rev.2.0.0.4の場合追加
					TotalResult.Plan = (int)CurrItem.C_preset;
				}

				MResult.CurrentRec = CurrentResult;
				MResult.TotalRec = TotalResult;
			
				RecordList.Add(MResult);
			}
			return RecordList;
		}
		// カウント記録テーブルから記録を取得
		private int GetCountRecord(DateTimeOffset Start, DateTimeOffset End, out List<cntrecordTime> Record)
		{
			// Returns 1, or -1 when the counter query fails. Record holds rows in serial order whose joined time lies in
			// [Start, End], preceded by at most one earlier baseline row. An empty range returns
			// at once without a baseline.
			Record = new List<cntrecordTime>();
            var db = new mrecordDBContext(this.MachineId.ToString());
			int psno = 0;

			var list =
			from m in db.cntrecord_1
			join j in db.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
			where ((j.C_time >= Start) &&
				   (j.C_time <= End))
			orderby m.C_chgtmsno
			select new cntrecordTime
			{
				C_sno = m.C_chgtmsno,
				C_count = m.C_count,
				C_cycletime = m.C_cycletime,
				C_time = j.C_time,
				C_preset = m.C_preset,
				C_runningtime = m.C_runningtime
			};
			try
			{
				Record = list.ToList();
				if (list.Count() == 0)
				{
					db.Dispose();
					return 1;
				}

				psno = list.First().C_sno;
			}
			catch(Exception ex)
			{
				string errmsg = ex.Message;
				db.Dispose();
				return -1;
			}

			// Start時刻より前のレコードの中から
			// 直近のデータを取得
			cntrecordTime tmp1 = null;
			// The baseline is first sought among up to 50 serial numbers below the first row in
			// range. If that finds nothing, any row in the 12 hours before Start is used.
			if (psno > 0)
			{
				// The lowest serial searched never goes below 1.
				int ssno = ((psno > 50) ? psno - 50 : 1);
				var tt =
				from m in db.cntrecord_1
				join j in db.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
				where ((j.C_sno < psno)&&
					(j.C_sno >= ssno))
				orderby j.C_sno descending

				select new cntrecordTime
				{
					C_sno = m.C_chgtmsno,
					C_count = m.C_count,
					C_cycletime = m.C_cycletime,
					C_time = j.C_time,
					C_preset = m.C_preset,
					C_runningtime = m.C_runningtime
				};
				try
				{
					if (tt.Count() > 0)
					{
						tmp1 = tt.First();
					}
				}
				catch (Exception ex)
				{
					string errmsg = ex.Message;
				}
			}
			// 時間差よりカウントレコードの直近の情報を取得
			if (tmp1 == null)
			{
				DateTimeOffset Start2 = Start - new TimeSpan(12, 0, 0);
				var tt2 =
				from m in db.cntrecord_1
				join j in db.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
				where ((j.C_time > Start2)&&
					(j.C_time < Start))
				orderby j.C_sno descending

				select new cntrecordTime
				{
					C_sno = m.C_chgtmsno,
					C_count = m.C_count,
					C_cycletime = m.C_cycletime,
					C_time = j.C_time,
					C_preset = m.C_preset,
					C_runningtime = m.C_runningtime
				};
				try
				{
					if (tt2.Count() > 0)
					{
						tmp1 = tt2.First();
					}
				}
				catch (Exception ex)
				{
					string errmsg = ex.Message;
				}
			}
			if (tmp1 != null)
			{
				Record.Insert(0, tmp1);
			}
			db.Dispose();
			return 1;
		}
		// 対象期間可能のプログラム名を取得
		private string GetProgramName(DateTimeOffset DayTime)
		{
			// Takes the last setup change at or before DayTime, or the earliest setup when none is
			// that early. The name gets its comment in parentheses when the comment is non-empty,
			// for example P1 with comment A gives "P1(A)".
			string result = "";
			if (this.SetChInfo == null)
			{
				this.CreateSetList();
				if (this.SetChInfo == null)
				{
					return result;
				}
			}
			IEnumerable<SettingChangeInfo> eItems =
				this.SetChInfo.OrderBy(m => m.RecTime).Where(m => m.RecTime <= DayTime);
			SettingChangeInfo Setting = null;
			int CurPos = eItems.Count();
			if (CurPos > 0)
			{
				Setting = eItems.ElementAt(CurPos - 1);
			}
			else if (this.SetChInfo.Count() > CurPos)
			{
				Setting = this.SetChInfo.ElementAt(CurPos);
			}
			if (Setting != null)
			{
				result = Setting.ProgName1;
				if (Setting.ProgComment1 != "")
				{
					result = result + "(" + Setting.ProgComment1 + ")";
				}
			}
			return result;
		}
		// 機械情報の作成
		private int CreateMachinInfo()
		{
			// Names are looked up only while MachineName is null. An id of 0 or an unregistered id
			// returns -1, and a lookup exception leaves the names unset but still returns 1.
			int Result = 1;
			if (this.MachineName == null)
			{
				if (this.MachineId == 0)
					return -1;
				try
				{
					var MachineRecord = dbMsetting.registermcn.Find(this.MachineId);
					if (MachineRecord == null)
						return -1;
					this.MachineName = MachineRecord.C_name;
					this.GroupName = MachineRecord.C_group;
					this.Gropu2Name =  MachineRecord.C_group2;
				}
				catch (Exception ex)
				{
					string errmsg = ex.InnerException.Message;
				}
			}
			return Result;
		}
		// 加工プログラムの情報を作成
		private void CreateSetList()
		{
			// SetChInfo is assigned before querying, so an empty or failed load is not tried again
			// for this instance.
			if (this.SetChInfo != null)
				return;

			List<SettingChangeInfo> SetChInfo = new List<SettingChangeInfo>();
			this.SetChInfo = SetChInfo;
            mrecordDBContext db = new mrecordDBContext(this.MachineId.ToString());
			var list =
			from m in db.setrecord_1
			join j in db.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
			orderby j.C_sno

			select new SettingChangeInfo
			{
				Sno = m.C_chgtmsno,
				RecTime = j.C_time,
				Preset = m.C_preset,
				ProgName1 = m.C_prgname1,
				ProgName2 = m.C_prgname2,
				ProgName3 = m.C_prgname3,
				ProgComment1 = m.C_comment1,
				ProgComment2 = m.C_comment2,
				ProgComment3 = m.C_comment3
			};
			try
			{
				if (list.Count() == 0)
					return;
			}
			catch(Exception ex)
			{
				string errmsg = ex.Message;
				return;
			}
			// Keeps the first setup and then only rows where any of the three program names
			// differs from the last kept row. A later row with the same names only fills in a
			// missing first comment.
			SettingChangeInfo EndRec = list.First();
			SetChInfo.Add(EndRec);
			// プログラム名が変更されたときのみ使用
			foreach (SettingChangeInfo prg in list)
			{
				if (prg.ProgName1 != EndRec.ProgName1)
				{
					SetChInfo.Add(prg);
					EndRec = prg;
				}
				else if (prg.ProgName2 != EndRec.ProgName2)
				{
					SetChInfo.Add(prg);
					EndRec = prg;
				}
				else if (prg.ProgName3 != EndRec.ProgName3)
				{
					SetChInfo.Add(prg);
					EndRec = prg;
				}
				else if (EndRec.ProgComment1 == "" && prg.ProgComment1 != "")
				{
					EndRec.ProgComment1 = prg.ProgComment1;
				}
			}
		}
		// 生産実績情報を取得
		public List<production> GetProductionRecord()
		{
			// Returns user-entered production rows for this machine inside the window, oldest
			// first, or null when the query throws.
			this.CheckProductionDB();
			List<production> result = null;
			try
			{
				var db = new muserinputDBContext();
				result = db.productions.OrderBy(m => m.C_time).Where(m => 
					(m.C_time >= this.StartTime) && (m.C_time <= this.EndTime)).Where(m => m.C_id == this.MachineId).ToList();
			}
			catch (Exception ex)
			{
				string errmsg = ex.InnerException.Message;
			}
			return result;
		}
		// 生産予測情報を取得
		public List<workplan> GetWorkplanRecord()
		{
			// Returns plans whose period overlaps the window (end not before StartTime, start not
			// after EndTime), ordered by start, or null when the query throws.
			List<workplan> result = null;
			try
			{
				var db = new mworkingDBContext();
				db.SetMachineId(this.MachineId);
				result =
					(from m in db.workplans
					 where (m.C_periode >= this.StartTime && m.C_periods <= this.EndTime)
					 orderby m.C_periods
					 select m).ToList();
			}
			catch (Exception ex)
			{
				string errmsg = ex.InnerException.Message;
			}
			return result;
		}
		// 全機械の集計
		public MachiningRecordContext GetAllMachiningRecordContext(int machinid)
		{
			// Returns null for an unregistered machine. Otherwise it switches this instance to the
			// given id and makes one row per counter interval without period grouping, each named
			// after the program active at the window start.
			MachiningRecordContext Result = new MachiningRecordContext();
			// 機械情報の取得なし

			try
			{
				var MachineRecord = dbMsetting.registermcn.Find(machinid);
				if (MachineRecord == null)
					return null;
			}
			catch (Exception)
			{
				return null;
			}
			if (this.MachineId != machinid)
				this.SetChInfo = null;
			this.MachineId = machinid;
			List<MachiningResultBoth> PeriodList =
				this.GetMachiningResultBoth(this.StartTime, this.EndTime);
			foreach (MachiningResultBoth PrdRecord in PeriodList)
			{
				MachiningRecord curRecord = new MachiningRecord();
				curRecord.CurrentResult = PrdRecord.CurrentRec;
				curRecord.TotalResult = PrdRecord.TotalRec;
				curRecord.Start_time = PrdRecord.RecTime;
				curRecord.work_name = this.GetProgramName(this.StartTime);
				Result.MachiningRecords.Add(curRecord);
			}
			return Result;
		}

		// 不良数の取得
		protected int GetDefectiveCount(DateTimeOffset Start, DateTimeOffset End)
		{
			// Sums user-entered defect counts with times in [Start, End). The open end keeps a
			// record on a boundary in only one period, and no rows or an exception gives 0.
			CheckProductionDB();
			int result = 0;
			var db = new muserinputDBContext();
			try
			{
				var list =
					from m in db.productions
					orderby m.C_time
					where ((m.C_id == this.MachineId) && (m.C_time >= Start && m.C_time < End))
					select m;
				result = list.AsEnumerable().Sum(m => m.C_defective_count).Value;
			}
			catch (Exception ex)
			{
				string errmsg = ex.InnerException.Message;
			}
			finally
			{
				db.Dispose();
			}
			return result;
		}
		protected int CheckProductionDB()
		{
			// Runs the column check through productionService until it succeeds once; after that,
			// calls skip the check and return 1.
			int result = 1;
			productionService PrdSvc = new productionService();
			if (this.IsChekProductinDB == 0)
			{
				result = PrdSvc.CheckDBColumn();
				if (result > 0)
				{
					this.IsChekProductinDB = 1;
				}
			}
			return result;
		}

		// 生産予測取得
		protected int GetPlanCount(DateTimeOffset Start, DateTimeOffset End)
		{
			// Returns the target of the earliest plan that overlaps [Start, End], or -1 when there
			// is none or the query fails; callers read -1 as no plan.
			int result = -1;
			var dbSetting = new mworkingDBContext();
			dbSetting.SetMachineId(this.MachineId);
			IEnumerable<workplan> WPlanList =
				dbSetting.workplans.Where(m =>
						(m.C_periods <= End &&
						(m.C_periode >= Start))).OrderBy(m => m.C_periods);
			try
			{
				int PlanCount = WPlanList.Count();
				if (PlanCount > 0)
				{
					result = WPlanList.First().C_target;
				}
			}
			catch (Exception ex)
			{
				string errmsg = ex.InnerException.Message;
			}
			finally
			{
				dbSetting.Dispose();
			}
			return result;
		}
		/// <summary>
		/// 開始時刻以降の最初の段取り後開始のRunningTimeを求める
		/// </summary>
		/// <param name="Start"></param>
		/// <param name="End"></param>
		/// <returns></returns>
		protected TimeSpan GetStrtRunningTime(DateTimeOffset Start, DateTimeOffset End)
		{
			// Returns the running time of the first status row, by serial, timed within [Start,
			// End], or a zero TimeSpan when there is none.
			TimeSpan Result = new TimeSpan();

			var db = new mrecordDBContext(this.MachineId.ToString());
			var search =
			from m in db.stsrecord_1
			join j in db.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
			orderby m.C_chgtmsno
			where (j.C_time >= Start) && (j.C_time <= End)
			select m.C_runningtime;
			try
			{
				if (search.Count() > 0)
				{
					Result = search.FirstOrDefault();
				}
			}
			catch (Exception ex)
			{
				string errmsg = ex.InnerException.Message;
			}
			finally
			{
				db.Dispose();
			}

			return Result;

		}

		#region 加工プログラム検索加工記録詳細等
		/// <summary>
		/// 加工記録生産履歴取得
		/// </summary>
		/// <param name="Search"></param>
		/// <param name="ResultList"></param>
		/// <returns></returns>
		public int GetSearchRecords(SearchItems Search, out MachiningRecordContext ResultList)
		{
			// Returns 1 with an empty context when there is no setup history or none applies to
			// the window; otherwise it returns the result of building the record list.
			ResultList = new MachiningRecordContext();

			int Result = 0;
			// 選択期間の段取り情報
			this.CreateSetList();
			if (this.SetChInfo.Count() == 0)
			{	// 該当無し
				return 1;
			}
			// 該当期間のリスト作成
			List<SettingChangeInfo> SetList =
				this.SetChInfo.Where(item =>(item.RecTime >= this.StartTime) &&  
												(item.RecTime <= this.EndTime)).ToList();
			// 検索開始時刻を含む時刻の段取り情報を設定
			SettingChangeInfo PrevItem =
				this.SetChInfo.Where(i => i.RecTime < this.StartTime).OrderByDescending(i => i.Sno).FirstOrDefault();
			// The last setup before StartTime goes first, so the program already running at the
			// window start gets a row beginning at StartTime.
			if (PrevItem != null)
			{
				SetList.Insert(0, PrevItem);
			}
			if (SetList.Count() == 0)
			{	// 該当無し
				return 1;
			}
			List<MachiningProgram> Plist;
			Result = this.CreateMachiningProgramList(SetList, out Plist);
			if (Result <= 0)
				return Result;
			List<MachiningProgram> MList = Plist;

			// 検索キーの適応
			foreach (SearchKey key in Search.ProdHistItem.searchKey)
			{
				string InValue = key.Value;
				if (InValue != "")
				{
					// Search text is escaped, so it matches literally and ignores case. "eq"
					// anchors both ends, "start" the front and "end" the back; any other condition
					// matches anywhere. An empty value gives an empty pattern that matches every
					// program.
					InValue = Regex.Escape(InValue);
					if (key.Condition.value == "eq")
					{
						InValue = "^" + InValue + "$";
					}
					else if (key.Condition.value == "start")
					{
						InValue = "^" + InValue;
					}
					else if (key.Condition.value == "end")
					{
						InValue = InValue + "$";
					}
				}
				Regex regx = new Regex(InValue, RegexOptions.IgnoreCase);
				if (key.Key == "ProgName1")
				{
					MList = MList.Where(item => regx.IsMatch(item.ProgName)).ToList();
				}
				else if (key.Key == "ProgComment1")
				{
					MList = MList.Where(item => regx.IsMatch(item.ProgComment)).ToList();
				}
			}
			// When CalDetail is false, rows keep the -1 markers set by GerProductionHistoryData.
			bool CalDetail = Search.ProdHistItem.calDetail;//詳細は計算する


			MachiningRecordContext RecordList;
			Result = this.GetMachingRecordList(MList, CalDetail,  out RecordList);
			if (Result == 1)
			{
				ResultList = RecordList;
			}
			return Result;
		}

		protected int CreateMachiningProgramList(List<SettingChangeInfo> SetList, out List<MachiningProgram> ProgList)
		{
			// Each setup opens a program row, and the previous row ends one tick before the next
			// setup. The first row starts at StartTime and the last ends at EndTime, so setups
			// before the window and at 12:00 give 08:00–just before 12:00 and 12:00–17:00 for an
			// 08:00–17:00 window.
			ProgList = new List<MachiningProgram>();

			int cntSetList = SetList.Count();
			MachiningProgram cureProg = new MachiningProgram();
			cureProg.Start_time = this.StartTime;
			for (int i = 0; i < cntSetList; i++)
			{
				SettingChangeInfo Setting = SetList.ElementAt(i);
				if (i != 0)
				{
					cureProg.End_time = Setting.RecTime - new TimeSpan(1);
					cureProg = new MachiningProgram();
					cureProg.Start_time = Setting.RecTime;
				}
				cureProg.ProgName = Setting.ProgName1;
				cureProg.ProgComment = Setting.ProgComment1;
				if (i == cntSetList - 1)
				{
					cureProg.End_time = this.EndTime;
				}
				ProgList.Add(cureProg);
			}
			return 1;
		}
		protected int GetMachingRecordList(List<MachiningProgram> MList, bool CalDetail, out MachiningRecordContext Mrecord)
		{
			// bCalPlan is always false here, so every row keeps Plan 0.
			Mrecord = new MachiningRecordContext();
			Mrecord.SpanTime = this.SpanTime;

			foreach (MachiningProgram progItem in MList)
			{
				bool bCalPlan = false;
				MachiningRecord curRecord;
				{ // 複数件数小さい値と大きい値の差分の処理に変更する
					MachiningProgram tmp = progItem;
					this.GerProductionHistoryData(ref tmp,
									CalDetail, bCalPlan, out curRecord);
				}
				Mrecord.MachiningRecords.Add(curRecord);
			}
			return 1;
		}
		/// <summary>
		/// 生産履歴詳細計算
		/// </summary>
		/// <param name="Program"></param>
		/// <param name="Record"></param>
		/// <returns></returns>
		public int GetCalDetailRecord(MachiningProgram Program, out MachiningRecord Record)
		{
			// Computes full figures for one program row without looking up a plan.
			MachiningRecord rtnRecord;
			int result = this.GerProductionHistoryData(ref Program, true, false, out rtnRecord);
			Record = rtnRecord;
			return result;

		}
		protected int GerProductionHistoryData(ref MachiningProgram McProgram, bool CalDetail, bool CalPlan,
					out MachiningRecord Record)
		{
			// The label is name(comment) only when both are non-null. Actual, times and cycle
			// times start at -1 to mark values that were not calculated.
			DateTimeOffset StartTime = McProgram.Start_time;
			DateTimeOffset EndTime = McProgram.End_time;
			string ProgName = "";
			if (McProgram.ProgName != null && McProgram.ProgComment != null)
			{
				ProgName = McProgram.ProgName + "(" + McProgram.ProgComment + ")";
			}

			MachiningRecord rtnCurMRecord = new MachiningRecord();
			rtnCurMRecord.machine_id = this.MachineId;
			rtnCurMRecord.machine_group = this.GroupName;
			rtnCurMRecord.machine_group2 = this.Gropu2Name;
			rtnCurMRecord.machine_name = this.MachineName;
			rtnCurMRecord.Start_time = StartTime;
			rtnCurMRecord.End_time = EndTime;
			rtnCurMRecord.work_name = ProgName;
			MachiningResult rtnCurMResult = new MachiningResult();
			MachiningResult rtnTotalMResult = new MachiningResult();
			rtnCurMRecord.CurrentResult = rtnCurMResult;
			rtnCurMRecord.TotalResult = rtnTotalMResult;
			rtnCurMResult.Plan = 0;
			rtnCurMResult.Actual = -1;
			rtnCurMResult.PassedTime = new TimeSpan(-1);
			rtnCurMResult.RunningTime = new TimeSpan(-1);
			rtnCurMResult.CycleTimeMed = new TimeSpan(-1);
			rtnCurMResult.CycleTimeAvg = new TimeSpan(-1);

			Record = rtnCurMRecord;

			if (CalDetail == true)
			{	// 期間中
				// カウントデータ取得
				this.CountType = 1;     // for PeriodData
				// CountType is forced to 1 as in GetProgramMachiningRecord, and the end is pulled
				// back one tick so a record exactly at the program's end is excluded.
				List<MachiningResultBoth> PeriodList =
							this.GetMachiningResultBoth(StartTime, EndTime - new TimeSpan(1));
				MachiningResultBoth StartRecord = null;
				MachiningResultBoth EndRecord = null;
				TimeSpan SsvAvg = new TimeSpan(0);
				TimeSpan SsvMed = new TimeSpan(0);

				int cntData = PeriodList.Count();
				if (cntData > 0)
				{
					StartRecord = PeriodList.First();
					EndRecord = PeriodList.Last();
				}

				// 期間中のデータ集計
				if (CalPlan == true)
				{
					int Preset = this.GetPlanCount(StartTime, EndTime);
					if (Preset < 0)
					{
						if (StartRecord != null && EndRecord != null)
						{
							Preset = StartRecord.TotalRec.Plan;
						}
						else
						{
							Preset = 0;
						}
					}
					rtnCurMResult.Plan = Preset;
				}

				// 集計
				if (StartRecord != null && EndRecord != null)
				{
					// Figures come from the last interval's running totals plus the user-entered
					// defects for the program span, as in the default mode of
					// GetProgramMachiningRecord.
					rtnCurMResult.Defective = EndRecord.TotalRec.Defective;
					int Defect = this.GetDefectiveCount(StartTime, EndTime);
					rtnCurMResult.Defective += Defect;

					rtnCurMResult.Actual = EndRecord.TotalRec.Actual;
					if (this.DecDefecttive == 1)
						rtnCurMResult.Actual -= Defect;

					rtnCurMRecord.Start_time = StartRecord.RecTime - StartRecord.CurrentRec.RunningTime;
					rtnCurMRecord.End_time = EndRecord.RecTime;
					rtnCurMResult.RunningTime = EndRecord.TotalRec.RunningTime;

					if (cntData == 1 && EndRecord.TotalRec.Actual == 0)
					{
						rtnCurMResult.RunningTime = new TimeSpan(0);
					}
					TimeSpan PassedTime = this.PrgressManSvs.GetRunningTime(rtnCurMRecord.Start_time,
												rtnCurMRecord.End_time, true);
					rtnCurMResult.PassedTime = PassedTime;

					IEnumerable<TimeSpan> TimeList = PeriodList.Select(a => a.CurrentRec.CycleTimeAvg);
					if (this.CalAverageCycleTime(TimeList, out SsvAvg, out SsvMed) == 1)
					{
						rtnCurMResult.CycleTimeAvg = SsvAvg;
						rtnCurMResult.CycleTimeMed = SsvMed;
					}
				}
				else
				{
					// With no intervals, Actual becomes 0 while the times keep their -1 markers.
					rtnCurMResult.Actual = 0;
				}
			}
			return 1;
		}
		#endregion

		#region メンバー変数
		private int MachineId;
		private string MachineName;
		private string GroupName;
		private string Gropu2Name;
		private DateTimeOffset StartTime;
		private DateTimeOffset EndTime;
		private TimeSpan SpanTime;
		/// <summary>
		/// Null until CreateSetList runs; afterwards it holds the setup changes in serial order,
		/// keeping only rows where a program name changed.
		/// </summary>
		private List<SettingChangeInfo> SetChInfo;
		/// <summary>
		/// Null until SetWorkTime is called or a record method first reads the work hours.
		/// </summary>
		private worktime WorkTime;
		private ProgressManagementService PrgressManSvs;
		private int IsChekProductinDB;		// ver2.0.0
		private ProductionTimeService PrdTimeSv;

		/// <summary>
		/// At 1, totals are sums inside the range; any other value uses the raw counter reading.
		/// Two methods set this to 1 while they run.
		/// </summary>
		private int CountType = 1;
		/// <summary>
		/// At 0, counter drops to a non-zero value are ignored.
		/// </summary>
		private int CountDec;
		/// <summary>
		/// At 0, counter resets to zero are ignored.
		/// </summary>
		private int CountRes;
		/// <summary>
		/// At 1, user-entered defects are subtracted from Actual.
		/// </summary>
		private int DecDefecttive = 1;
		/// <summary>
		/// When non-zero, counter drops not ignored by the two options above are recorded as
		/// defects.
		/// </summary>
		private int CountDecDefect = 1;
		private TimeSpan CycleTime = new TimeSpan(0);

		/// <summary>
		/// Both values are in seconds and are turned into ticks by CalAverageCycleTime.
		/// </summary>
		private int MinCycleTime = 1;		// サイクルタイムの最小値
		private int MaxBarchTime = 10;		// バーチェンジ時間の最大値
		private int CycleTimeType = 1;
		/// <summary>
		/// Value 5 selects work-hours mode, the same value as CtPrdWorkStartEnd.
		/// </summary>
		private int CountPeriodType;
		protected const int CtPrdWorkStartEnd = 5;
		/// <summary>
		/// At 1, IsStartDatetime is set on the result of GetMachiningRecordContext.
		/// </summary>
		private int NCProcessDatetime = 0;
		/// <summary>
		/// At 1, GetMachiningRecordContext widens the window to whole spans.
		/// </summary>
		private int NCProcessExpSpan = 0;

        /// <summary>
        /// Settings context created with each instance and used for machine lookups.
        /// </summary>
        private msettingDBContext dbMsetting = new msettingDBContext();
		#endregion

	}
}

/*
 * Implements the notification operations of the collector's service interface on the shared notify
 * object. The Get methods return notify's current values. The Set methods first write the received
 * values to the notification settings database, and only after that write commits do they update
 * notify in memory and call SetAddressToSendData. Every database write goes through
 * ExecNotifySetting, which runs a delegate inside one transaction and turns any exception into a
 * logged false. The methods return 0 on success and -1 for null input or a failed write, and a
 * failed write leaves memory unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Npgsql;
using NotifyData;

namespace CollectorService
{
    /// <summary>
    /// ICollectorの通知操作。Notifyは読むだけなので、Set操作が受けた値はここでnotifysettingへ書く。
    /// </summary>
    public partial class CollectorCommServer
    {
        /// <summary>
        /// Points at the PostgreSQL server on the local host, port 5432, using the database named
        /// by NotifyDefine.setdb_name.
        /// </summary>
        private const string notifyConnStr = "Server=127.0.0.1;Port=5432;User Id=postgres;Password=<password>;Database=" + NotifyDefine.setdb_name;

        // notifysettingへの書き込み: 失敗はログしてfalse
        private bool ExecNotifySetting(string method, Action<NpgsqlConnection> write)
        {
            // The method name is used only in the log line. If write throws, Commit is skipped and
            // leaving the using block disposes the uncommitted transaction, so no partial write is
            // kept.
            using (NpgsqlConnection conn = new NpgsqlConnection(notifyConnStr))
            {
                try
                {
                    conn.Open();
                    using (NpgsqlTransaction tr = conn.BeginTransaction())
                    {
                        write(conn);
                        tr.Commit();
                    }
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(method, ex.Message, "", conn.Database);
                    return false;
                }
            }
            return true;
        }

        public short NotifyStart()
        {
            // A start request while the thread runs (isThreadRunning == 1) returns 0 without
            // calling StartNotify again, so repeated starts succeed.
            if (notify.isThreadRunning == 1) return 0;
            return (short)(notify.StartNotify() ? 0 : -1);
        }

        public short NotifyStop()
        {
            notify.StopNotify();
            return 0;
        }

        public int NotifyRunning()
        {
            return notify.isThreadRunning;
        }

        public short GetNotifySession(out NotifySession session)
        {
            session = notify.nc.nSession;
            return 0;
        }

        public short SetNotifySession(NotifySession session)
        {
            // Null is rejected before assignment, so nSession keeps its previous value.
            // SaveSession only logs its own failures, so this still returns 0 when the file write
            // fails.
            if (session == null) return -1;
            notify.nc.nSession = session;
            notify.nc.SaveSession();
            return 0;
        }

        public short SendTestMail(string from, string to, NotifySession session, bool isNoCheckCertification)
        {
            // A null session falls back to the stored nc.nSession, so a test can run against
            // either unsaved or saved SMTP settings.
            return notify.TestMailSend(from, to, session ?? notify.nc.nSession, isNoCheckCertification);
        }

        public short GetNotifyMachineList(out List<NotifyMachineData> machineList)
        {
            machineList = notify.machineList;
            return 0;
        }

        // 機器毎のあて先をnmachineへ書き、通知中の機器へ反映する
        public short SetNotifyMachineList(List<NotifyMachineData> machineList)
        {
            if (machineList == null) return -1;
            // The upsert changes only _addrto for ids already present, and rows for ids missing
            // from the argument stay as they are. Duplicate ids run as separate statements, so the
            // last one wins in the table.
            if (!ExecNotifySetting(MethodBase.GetCurrentMethod().Name, conn =>
            {
                foreach (NotifyMachineData data in machineList)
                {
                    using (NpgsqlCommand cmd = new NpgsqlCommand("insert into nmachine (_id, _addrto) values (@id, @to) on conflict (_id) do update set _addrto = excluded._addrto", conn))
                    {
                        cmd.Parameters.AddWithValue("id", data.id);
                        cmd.Parameters.AddWithValue("to", data.addressto ?? "");
                        cmd.ExecuteNonQuery();
                    }
                }
            })) return -1;

            // Only machines already in notify.machineList are updated. If memory holds ids 1 and 2
            // and the argument holds 2 and 5, both rows are written but only id 2 changes in
            // memory. With duplicate ids, memory takes the first match while the table keeps the
            // last.
            foreach (NotifyMachineData mData in notify.machineList)
            {
                NotifyMachineData newData = machineList.FirstOrDefault(x => x.id == mData.id);
                if (newData != null) mData.addressto = newData.addressto ?? "";
            }
            notify.SetAddressToSendData();
            return 0;
        }

        public short GetNotifyGroupList(out List<NotifyGroupData> groupList)
        {
            groupList = notify.groupList;
            return 0;
        }

        // グループ毎のあて先でngroupを置き換え、通知中のグループへ反映する
        public short SetNotifyGroupList(List<NotifyGroupData> groupList)
        {
            if (groupList == null) return -1;
            // Delete and inserts share one transaction, so a failure keeps the old ngroup rows.
            // Groups left out of the argument vanish from the table but keep their address in
            // memory.
            if (!ExecNotifySetting(MethodBase.GetCurrentMethod().Name, conn =>
            {
                using (NpgsqlCommand cmd = new NpgsqlCommand("delete from ngroup", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                foreach (NotifyGroupData data in groupList)
                {
                    using (NpgsqlCommand cmd = new NpgsqlCommand("insert into ngroup (_name, _name2, _addrto) values (@n, @n2, @to)", conn))
                    {
                        cmd.Parameters.AddWithValue("n", data.name ?? "");
                        cmd.Parameters.AddWithValue("n2", data.name2 ?? "");
                        cmd.Parameters.AddWithValue("to", data.addressto ?? "");
                        cmd.ExecuteNonQuery();
                    }
                }
            })) return -1;

            foreach (NotifyGroupData gData in notify.groupList)
            {
                // Groups match on the pair (name, name2) as given. A null name stored as "" in the
                // table will not match an in-memory "" here, so that group's address is not
                // updated.
                NotifyGroupData newData = groupList.FirstOrDefault(x => x.name == gData.name && x.name2 == gData.name2);
                if (newData != null) gData.addressto = newData.addressto ?? "";
            }
            notify.SetAddressToSendData();
            return 0;
        }

        public short GetNotifySettings(out NotifySettings setting)
        {
            setting = notify.settings;
            return 0;
        }

        // 共通設定をncommonへ書き、通知へ反映する
        public short SetNotifySettings(NotifySettings setting)
        {
            if (setting == null) return -1;
            // The update has no where clause, so every ncommon row gets these values.
            if (!ExecNotifySetting(MethodBase.GetCurrentMethod().Name, conn =>
            {
                using (NpgsqlCommand cmd = new NpgsqlCommand("update ncommon set _enablenotify=@en, _addrfrom=@from, _addrtoallmcn=@all, _nochksslcert=@cert, " +
                       "_starttime=@st, _endtime=@et, _discontm=@dis, _mailcntup=@cnt, _resendnum=@re", conn))
                {
                    cmd.Parameters.AddWithValue("en", setting.isEnableNotify);
                    cmd.Parameters.AddWithValue("from", setting.from ?? "");
                    cmd.Parameters.AddWithValue("all", setting.toall ?? "");
                    cmd.Parameters.AddWithValue("cert", setting.isNoCheckCertification);
                    // Seconds are dropped: a start of 08:30:45 is stored as 08:30:00, and the same
                    // holds for the end time.
                    cmd.Parameters.AddWithValue("st", NpgsqlTypes.NpgsqlDbType.Time, new TimeSpan(setting.mailSendStart.Hour, setting.mailSendStart.Minute, 0));
                    cmd.Parameters.AddWithValue("et", NpgsqlTypes.NpgsqlDbType.Time, new TimeSpan(setting.mailSendEnd.Hour, setting.mailSendEnd.Minute, 0));
                    cmd.Parameters.AddWithValue("dis", setting.disConTm);
                    cmd.Parameters.AddWithValue("cnt", setting.isMailCntup);
                    cmd.Parameters.AddWithValue("re", setting.resendNum);
                    cmd.ExecuteNonQuery();
                }
            })) return -1;

            // The argument object itself becomes notify.settings. The certificate flag is also
            // copied to nc, which keeps its own copy.
            notify.settings = setting;
            notify.nc.isNoCheckCertification = setting.isNoCheckCertification;
            notify.SetAddressToSendData();
            return 0;
        }

        /// <summary>
        /// Lets a client rerun the address refresh without changing any setting.
        /// </summary>
        public short SetNotifyAddressToSendData()
        {
            notify.SetAddressToSendData();
            return 0;
        }
    }
}

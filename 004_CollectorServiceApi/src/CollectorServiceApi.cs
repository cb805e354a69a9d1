/*
 * Defines the data contracts and the service contract shared by the collector service and its
 * control tool, which talk over WCF on a net.tcp endpoint. The three data classes carry machine
 * summaries, connection parameters and license state, and only their DataMember properties are
 * serialized. The static helpers build the endpoint address from the two Constants strings, so the
 * host and the client resolve the same URI. ICollector declares the operations that move these
 * objects, mostly returning short status codes or results through out parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Runtime.Serialization;
using NotifyData;

namespace CollectorServiceApi
{
	//
	// インスタンスが取得したい収集概要情報
	//
	[DataContract]
	public class McnInfo
	{
		/// <summary>
		/// DataContractSerializer writes only members marked DataMember, so a property added to any
		/// of these classes without this attribute silently stays at its default on the receiving
		/// side.
		/// </summary>
		[DataMember]
		public Int32 _id
		{
			get;
			set;
		}

		[DataMember]
		public String _name
		{
			get;
			set;
		}

		[DataMember]
		public String _group
		{
			get;
			set;
		}

		[DataMember]
		public String _group2
		{
			get;
			set;
		}

		// 設定クラス
		public McnInfo()
		{
			// A parameterless instance starts with id -1 and empty strings, so its strings are not
			// null unless a caller later assigns null.
			_id    = -1;
			_name  = "";
			_group = "";
			_group2 = "";
		}

		/// <summary>
		/// Arguments are stored as given with no null or range check.
		/// </summary>
		public McnInfo(Int32 id, String name, String group, String group2)
		{
			_id    = id;
			_name  = name;
			_group = group;
			_group2 = group2;
		}
	}

	//
	// パラメータ情報
	//
	[DataContract]
	public class ParamData
	{
		[DataMember]
		public Int16 _timeout
		{
			get;
			set;
		}
		[DataMember]
		public Int32 _interval
		{
			get;
			set;
		}
		[DataMember]
		public Int16 _retryNum
		{
			get;
			set;
		}
		[DataMember]
		public Int32 _retrySpan
		{
			get;
			set;
		}
		[DataMember]
		public Int32 _unitNum
		{
			get;
			set;
		}

		public ParamData()
		{
			// These defaults hold only for locally built objects: DataContractSerializer does not
			// run constructors when deserializing, so a received instance lacking a member gets 0,
			// not these values.
			_timeout   = 3;
			_interval  = 3000;
			_retryNum  = 3;
			_retrySpan = 300;
			_unitNum   = 10;
		}
	}

	//
	// ライセンス情報
	//
	[DataContract]
	public class LicenseData
	{
		[DataMember]
		public Int32 _statusNumber
		{
			get;
			set;
		}
		[DataMember]
		public Int32 _errorNum
		{
			get;
			set;
		}
		[DataMember]
		public DateTime _expDate
		{
			get;
			set;
		}

		public LicenseData()
		{
			_statusNumber = 0;
			// As with ParamData, a deserialized instance skips this constructor, and absent
			// members come in as 0.
			_errorNum     = 0 ;
		}
	}

	//
	// ServiceApiCommanderとコレクターサービスAPI間のやり取りをするクラス
	// サーバー／クライアント(anonymous)用の共通クラス
	//
	public static class CollectorServiceApiComm
	{
		// サービスエンドポイントを作成 
		// net.tcp://localhost:8731/starcollectorservice/collectorcomm 
		public static String GetAddress()
		{
			// BaseAddress has no trailing slash, so joining with one "/" yields BaseAddress
			// followed by "/collectorcomm".
			return Constants.BaseAddress + "/" + Constants.Endpoint;
		}

		// net.tcp://localhost:8731/starcollectorservice 
		public static String GetBaseAddress()
		{
			return Constants.BaseAddress;
		}
		// collectorcomm
		public static String GetEndpoint()
		{
			return Constants.Endpoint;
		}
	}

	/// <summary>
	/// These are const, so their values are compiled into every referencing assembly, and changing
	/// one means rebuilding both the service and the client, or they will look for different
	/// endpoints.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// net.tcp on localhost (Mono's WCF has no named-pipe client), so the control tool must run on
		/// the same host as the service.
		/// </summary>
		public const string BaseAddress = "net.tcp://localhost:8731/starcollectorservice";
		public const string Endpoint    = "collectorcomm";
	}

	// 
	// サービスインターフェイスの定義 
	// 
	[ServiceContract]
	public interface ICollector
	{
		// 収集開始
		[OperationContract]
		short MonitoringStart();

		// 収集停止
		[OperationContract]
		short MonitoringStop();

		// 指定した機器とコネクション開始
		[OperationContract]
		short Conn(List<int> mId);

		// すべての機器とコネクション開始
		[OperationContract]
		short AllConn();

		// 指定した機器とパブリックコネクション開始
		[OperationContract]
		short Conn2(List<int> mId);

		// すべての機器とパブリックコネクション開始
		[OperationContract]
		short AllConn2();

		// コネクションが切れている機器情報を取得
		[OperationContract]
		Boolean GetReconnectList(out List<McnInfo> list);

		// すべて切断されている機器情報を取得
		[OperationContract]
		Boolean GetDisconnectList(out List<McnInfo> list);

		// 接続パラメータを設定
		[OperationContract]
		short Set(ParamData param);

		// 接続NGの機器をTBL_REGISTMACHINEから削除
		[OperationContract]
		short UpdateRegistmachine(List<int> delidList);

		// 通知開始
		[OperationContract]
		short NotifyStart();

		// 通知停止
		[OperationContract]
		short NotifyStop();

		// 通知検知が起動しているかを取得
		[OperationContract]
		int NotifyRunning();

		// メールセッションを取得
		[OperationContract]
		short GetNotifySession(out NotifySession session);

		// メールセッションを転送
		[OperationContract]
		short SetNotifySession(NotifySession session);

		// テストメール送信
		[OperationContract]
		short SendTestMail(String from, String to, NotifySession session, Boolean isNoCheckCertification);

		// 通知検知設定機器リスト取得
		[OperationContract]
		short GetNotifyMachineList(out List<NotifyMachineData> machineList);

		// 通知検知設定機器リスト転送       
		[OperationContract]
		short SetNotifyMachineList(List<NotifyMachineData> machineList);

		// 通知検知設定グループリスト取得 
		[OperationContract]
		short GetNotifyGroupList(out List<NotifyGroupData> groupList);

		// 通知検知設定グループリスト設定
		[OperationContract]
		short SetNotifyGroupList(List<NotifyGroupData> groupList);

		// 通知検知設定値(しきい値他)取得
		[OperationContract]
		short GetNotifySettings(out NotifySettings setting);

		// 通知検知設定値(しきい値他)転送
		[OperationContract]
		short SetNotifySettings(NotifySettings setting);

		// 送信先アドレスを設定
		[OperationContract]
		short SetNotifyAddressToSendData();

		// ライセンス情報取得
		[OperationContract]
		void GetLicenseData(out LicenseData data);

		// ライセンスチェック
		[OperationContract]
		void ChkLicense();

		// [開始/停止]ボタンの文言を取得
		[OperationContract]
		Boolean GetIsBtnStart();

		// スター収集状態を取得(2012.12.12 add)
		[OperationContract]
		short GetMonitoringStatus();
	}
}

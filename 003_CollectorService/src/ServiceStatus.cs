/*
 * Mirrors the Win32 service status record and its current-state values, which run from 1 to 7.
 */
using System.Runtime.InteropServices;

namespace CollectorService
{
	public enum ServiceState
	{
	  SERVICE_STOPPED = 0x00000001,
	  SERVICE_START_PENDING = 0x00000002,
	  SERVICE_STOP_PENDING = 0x00000003,
	  SERVICE_RUNNING = 0x00000004,
	  SERVICE_CONTINUE_PENDING = 0x00000005,
	  SERVICE_PAUSE_PENDING = 0x00000006,
	  SERVICE_PAUSED = 0x00000007,
	}

	/// <summary>
	/// Sequential layout keeps the fields in declared order for marshaling; reordering or retyping
	/// any field would misalign the native record.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ServiceStatus
	{
		public int dwServiceType;
		public ServiceState dwCurrentState;
		public int dwControlsAccepted;
		public int dwWin32ExitCode;
		public int dwServiceSpecificExitCode;
		public int dwCheckPoint;
		public int dwWaitHint;
	}
}

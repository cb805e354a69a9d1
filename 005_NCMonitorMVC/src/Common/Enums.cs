/*
 * The enums the controllers compare codes with. The NCMonitorMVC.Commons values follow the codes
 * the collector writes to mstatus (Controllers/Constants.cs: -1 no connection, 20 running; tool
 * counter state 0 off, 1 count, 2 time, 3 count and time; flags 0 off, 1 on).
 */
namespace NCMonitorMVC
{
    /// <summary>Result of a controller helper (1 success, -1 error, as the services return).</summary>
    public enum ServiceResult
    {
        ERROR = -1,
        SUCCESSFUL = 1
    }

    /// <summary>The tile page's "add" argument: keep the view, or step mode (One) or sub-mode (Two).</summary>
    public enum TubingShowState
    {
        Noshow,
        BackOne,
        AheadOn,
        BackTwo,
        AheadTwo
    }

    /// <summary>Row index of the 13 StringBuilders of the CSV processing section.</summary>
    public enum Rec
    {
        ProgramName,
        CurrentPlan,
        CurrentActual,
        CurrentDefective,
        RunningTime,
        RunningRate,
        CycleTime,
        CycleTimeWeighted,
        TotalPlan,
        TotalActual,
        TotalDefective,
        TotalRunningTime,
        TotalRunningRate
    }
}

namespace NCMonitorMVC.Commons
{
    public enum SmoossStatus { noconnect = -1, kadou_stop = 20 }
    public enum HighlightStr { none, cu1, cu2, cu3 }
    public enum WorkTypeTl { tlservicesw_off = 0 }
    public enum ToolType { tool, group }
    public enum ReUseToolFlag { off = 0 }
    public enum FcoStatus { fco_on = 1 }
    public enum AlertFlagStr { none = 0 }
    public enum Onoffstr { flag_on = 1 }
    public enum WorkType { countup = 1, countup_time = 2, countup_count = 3 }
    public enum NoticeStr { none, cu }
    public enum BackType { back = 1 }
}

// Namespaces that MachiningRecordDetailController, ProgressManagementService and
// UserAuthenticationService import; none of their members is used.
namespace NCMonitorMVC.ViewModels { }
namespace NCMonitorMVC.Enums { }
namespace NCMonitorMVC.Functions { }
namespace NCMonitorMVC.Logger { }
namespace NCMonitorMVC.Message { }
namespace NCMonitorMVC.Common { }

// Stand-in for Outlook's enums (Microsoft.Office.Interop.Outlook), with Outlook's names and values.
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Only olMailItem is defined here, while Outlook's OlItemType also lists the other item kinds.
    /// </summary>
    public enum OlItemType { olMailItem = 0 }

    public enum OlUserPropertyType { olText = 1 }

    public enum OlImportance { olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2 }

    public enum OlSensitivity { olNormal = 0, olPersonal = 1, olPrivate = 2, olConfidential = 3 }

    public enum OlFlagStatus { olNoFlag = 0, olFlagComplete = 1, olFlagMarked = 2 }

    public enum OlGender { olUnspecified = 0, olFemale = 1, olMale = 2 }

    public enum OlBusyStatus { olFree = 0, olTentative = 1, olBusy = 2, olOutOfOffice = 3, olWorkingElsewhere = 4 }

    public enum OlMeetingStatus { olNonMeeting = 0, olMeeting = 1, olMeetingReceived = 3, olMeetingCanceled = 5, olMeetingReceivedAndCanceled = 7 }

    public enum OlTaskStatus { olTaskNotStarted = 0, olTaskInProgress = 1, olTaskComplete = 2, olTaskWaiting = 3, olTaskDeferred = 4 }
}

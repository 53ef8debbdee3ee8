/*
 * Two enums, matched to the COM type library by their TypeIdentifier attributes: online connection
 * states numbered 1 to 4 and user levels numbered 0 to 3.
 */
#pragma warning disable 1591

namespace DTMBaseLib
{

    [System.Runtime.InteropServices.TypeIdentifier("F3D057D6-83D1-4070-B7E9-07BF6ECFB901", "DTMBaseLib.E_ONLINE_STATUS")]
    public enum E_ONLINE_STATUS
    {

        /// <summary>
        /// Numbering starts at 1, so a default E_ONLINE_STATUS of 0 matches no named state.
        /// </summary>
        E_CONNECTING = 1,

        E_CONNECTED = 2,

        E_DISCONNECTING = 3,

        E_DISCONNECTED = 4,
    }

    [System.Runtime.InteropServices.TypeIdentifier("F3D057D6-83D1-4070-B7E9-07BF6ECFB901", "DTMBaseLib.userLevel")]
    public enum userLevel
    {

        eObserver = 0,

        eOperator = 1,

        eMaintenance = 2,

        ePlanningEngineer = 3,
    }
}
#pragma warning restore 1591

/*
 * Exposes fixed numeric values as read-only static properties: a reserved field value of zero, and
 * COM HRESULT codes in which zero and one mean success and values with the high bit set mean
 * failure.
 */
namespace Zaldato.Model.PdiDataStorage.Constants
{
    /// <summary>
    /// Zaldato global constants
    /// </summary>
    public static class ZaldatoConstants
    {
        /// <summary>
        /// value must be "0"
        /// </summary>
        public static uint Reserved
        {
            // value must be "0"
            get
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// HRESULT constants
    /// </summary>
    public static class HRESULT
    {
        public static int S_OK
        {
            get
            {
                return 0;
            }
        }
        public static int S_FALSE
        {
            get
            {
                return 1;
            }
        }
        public static int E_NOTIMPL
        {
            get
            {
                // unchecked is required because these literals exceed int.MaxValue; the cast keeps
                // the bit pattern, so each failure code becomes a negative int.
                return unchecked((int)0x80004001);
            }
        }
        public static int E_INVALIDARG
        {
            get
            {
                // RecalcSignalOffset returns this when a signal specifies zero array elements.
                return unchecked((int)0x80070057);
            }
        }
        public static int STG_E_INVALIDHANDLE
        {
            get
            {
                return unchecked((int)0x80030006);
            }
        }
        public static int E_FAIL
        {
            get
            {
                return unchecked((int)0x80004005);
            }
        }
        public static int DISP_E_OVERFLOW
        {
            get
            {
                // RecalcSignalOffset returns this when a signal would extend past the input or
                // output byte boundary.
                return unchecked((int)0x8002000A);
            }
        }
    }
}

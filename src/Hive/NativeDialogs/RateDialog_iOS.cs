/*
 * Shows the rate dialog on iOS by calling a native function, and always reports the dialog as
 * supported.
 */
using System.Runtime.InteropServices;

namespace Hive.NativeDialogs
{
	class RateDialog_iOS : RateDialog
	{
		public RateDialog_iOS()
		{}

		protected override bool SupportedImpl
		{
			get { return true; }
		}

		protected override void ShowImpl()
		{
			hiveRateDialog_show();
		}

        /// <summary>
        /// "__Internal" resolves the symbol from code statically linked into the app binary.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void hiveRateDialog_show();
    }
}

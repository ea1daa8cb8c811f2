namespace Hive.NativeDialogs
{
	/// <summary>
	/// The platform's own "rate this app" prompt. Show uses the implementation for the running
	/// platform (RateDialog_iOS on iOS) and does nothing where there is none.
	/// </summary>
	public abstract class RateDialog
	{
		private static RateDialog _instance;

		public static void Show()
		{
#if UNITY_IOS
			if (_instance == null)
				_instance = new RateDialog_iOS();
#endif
			if (_instance != null && _instance.SupportedImpl)
				_instance.ShowImpl();
		}

		protected abstract bool SupportedImpl { get; }

		protected abstract void ShowImpl();
	}
}

/*
 * Mutable holder for one common area's state: its room number, environment type and three
 * selection flags.
 */
using BIG.Static;
using Enum = BIG.Static.Enum;


namespace com.Melveto.qualara.WCStoPMSInterface.Configuration
{
	internal class PMSCommonArea
	{
		/// <summary>
		/// Starts with an empty room, the Unknow environment type and every flag false.
		/// </summary>
		private string nRoom = "";
		private Enum.EnvironmentType typeEnvironment = Enum.EnvironmentType.Unknow;
		private bool pmsDeselected = false;
		private bool pmsSelected = false;
		private bool defaultSelected = false;

		public Enum.EnvironmentType TypeEnvironment
		{
			get { return typeEnvironment; }
			set { typeEnvironment = value; }
		}
		public string NRoom
		{
			get { return nRoom; }
			// The value passes through Conversion.DelphiValueToString before being stored, so the
			// getter returns the converted text, not necessarily what was assigned.
			set { nRoom = Conversion.DelphiValueToString(value); }
		}
		/// <summary>
		/// The three flags are independent; nothing stops SelectedByPMS and UnselectedByPMS from
		/// both being true.
		/// </summary>
		public bool SelectedByPMS
		{
			get { return pmsSelected; }
			set { pmsSelected = value; }
		}
		public bool UnselectedByPMS
		{
			get { return pmsDeselected; }
			set { pmsDeselected = value; }
		}
		public bool SelectedByDefault
		{
			get { return defaultSelected; }
			set { defaultSelected = value; }
		}
	}
}

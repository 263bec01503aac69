namespace DevExpress.UserSkins {
	public class SkinRALTEVO {
		public SkinRALTEVO() {
		}
		/// <summary>
		/// Each read builds a fresh two-element array, so edits never carry over.
		/// </summary>
		public string[] SkinInfo1 {
			get {
				return new string[] {  "MySkinRALTEVO","myskinwcs113."  };
			}
		}
	}
}

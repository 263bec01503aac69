/*
 * Defines a DevExpress lookup editor registered under the name "WCSLookUpEdit" together with its
 * repository item. Both static constructors call the same registration method, so touching either
 * type first registers the editor. The registration links the name, editor class, repository item
 * class, view info and painter in the default editor registry. The editor changes only popup
 * closing and popup form creation.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace Melveto.WCSComponents
{
    [UserRepositoryItem("RegisterWCSLookUpEdit")]
    public class RepositoryItemWCSLookUpEdit : RepositoryItemLookUpEdit
    {
        public const string CustomEditName = "WCSLookUpEdit";

        static RepositoryItemWCSLookUpEdit()
        {
            RegisterWCSLookUpEdit();
        }

        public RepositoryItemWCSLookUpEdit() { }
        public override string EditorTypeName
        {
            get { return CustomEditName; }
        }

        public static void RegisterWCSLookUpEdit()
        {
            // The true argument and the stock LookUpEditViewInfo and LookUpEditPainter mean this
            // editor reuses the standard lookup rendering.
            EditorRegistrationInfo.Default.Editors.Add(new
                EditorClassInfo(CustomEditName, typeof(WCSLookUpEdit),
                typeof(RepositoryItemWCSLookUpEdit),
                 typeof(LookUpEditViewInfo), new LookUpEditPainter(), true, null));
        }

        public override void Assign(RepositoryItem item)
        {
            // Begin/EndUpdate batch the property changes made by base.Assign into one update. The
            // finally block ensures EndUpdate runs even if copying throws.
            BeginUpdate();
            try
            {
                base.Assign(item);
            }
            finally
            {
                EndUpdate();
            }
        }
    }

    [ToolboxItem(true)]
    public class WCSLookUpEdit : LookUpEdit
    {
        static WCSLookUpEdit()
        {
            RepositoryItemWCSLookUpEdit.RegisterWCSLookUpEdit();
        }
        public WCSLookUpEdit() { }

        public override string EditorTypeName
        {
            get { return RepositoryItemWCSLookUpEdit.CustomEditName; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemWCSLookUpEdit Properties
        {
            // Returns null if the base properties object is not a RepositoryItemWCSLookUpEdit.
            get { return base.Properties as RepositoryItemWCSLookUpEdit; }
        }



        protected override void DoClosePopup(PopupCloseMode closeMode)
        {
            if (!IsPopupOpen) return;
            // An immediate close only processes the auto-search value with false and returns
            // without calling base.DoClosePopup. Other modes fall through to the base close.
            if (closeMode == PopupCloseMode.Immediate)
            {
                this.ProcessPopupAutoSearchValue(false);
                return;
            }

            base.DoClosePopup(closeMode);
        }

        protected override PopupBaseForm CreatePopupForm()
        {
            // Returns the standard lookup popup form, bound to this editor.
            return new PopupLookUpEditForm(this);
        }
    }
}

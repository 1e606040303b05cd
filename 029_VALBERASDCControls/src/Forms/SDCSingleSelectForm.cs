/*
 * Dialog that lets the user pick one enumeration value for a variable through a combo box.
 * InitialForm runs the base initialization first. Then, only for variables whose edit control type
 * is SDC_COMBO_BOX, it reads the items and the current value text and builds the combo box list
 * from them. On OK, a read-only form closes with Cancel. Otherwise, once LoopWarningConfirm
 * returns true, the selected value is written back. A nonzero write result is reported through
 * NotifySetValueFailed, and both that case and a declined warning rebuild the list from the
 * variable.
 */
using System;
using System.Collections.Generic;
using SDCDrawClass = SDCModule.SDCDrawClass;

using SDCModule;

namespace VALBERA.SDCControls.Forms
{
	public class SDCSingleSelectForm : SDCVariableBaseForm
	{
		protected SDCComboBox comboBox;

		protected List<EnumData> RadioItemList;

		#region 页面初始化
		public SDCSingleSelectForm(SDCDrawClass.SDCVariable variableData, bool isReadOnly)
			: base()
		{
			this.mainVariable = variableData;
			this.isReadOnly = isReadOnly;
			InitializeComponent();
		}
		#endregion

		#region 空间初始化
		/// <summary>
		/// 加载空间
		/// </summary>
		private void InitializeComponent()
		{
			comboBox = new SDCComboBox();

			this.SuspendLayout();
			//
			// comboBox
			//
			comboBox.Name = "comboBox";
			
			this.Controls.Add(comboBox);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// 控制若干个控件的生成
		/// </summary>
		public override bool InitialForm()
		{
			bool returnvalue = false;

			this.SuspendLayout();

			//初始化变量
			if (base.InitialForm())
			{
				returnvalue = GenerateRadioList();
			}
			else
			{
				returnvalue = false;
			}

			this.ResumeLayout();

			return returnvalue;
		}

		protected bool GenerateRadioList()
		{
			bool returnvalue = false;
			if (mainVariable != null && mainVariable.EditControlType == VariableEditControlType.SDC_COMBO_BOX)
			{
				string valueText;
				
				//获取enum的值、标签和描述信息。
				RETURNCODE ret = mainVariable.GetComboBoxValue(out RadioItemList, out valueText);
				if (ret == 0)
				{
					returnvalue = comboBox.GenerateRadioList(RadioItemList, valueText);
				}
				else
				{
					returnvalue = false;
				}
			}
			else
			{
				returnvalue = false;
			}
			return returnvalue;
		}

		/// <summary>
		/// Removes the combo box's child controls and re-runs InitialForm, so the list is rebuilt
		/// from the variable's stored value.
		/// </summary>
		protected void UndoChanges()
		{
			comboBox.Controls.Clear();
			InitialForm();
		}
		#endregion

		#region 控件事件处理
		protected override void ButtonOK_Tapped(object sender, EventArgs e)
		{
			if (isReadOnly)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				return;
			}

			if (LoopWarningConfirm())
			{
				var value = comboBox.GetRadioItemsValue();

				// When -1 comes back, nothing is written, but the base OK handling still runs.
				if (value != -1)
				{
					var ret = mainVariable.SetComboBoxValue((uint)value);
					if (ret != 0)
					{
						NotifySetValueFailed(ret);
						UndoChanges();
					}
					else
					{
						base.ButtonOK_Tapped(sender, e);
					}
				}
				else
				{
					base.ButtonOK_Tapped(sender, e);
				}
			}
			else
			{
				UndoChanges();
			}
		}

		#endregion

		#region//授权的释放函数
		protected override void Dispose(bool disposing)
		{
			mainVariable = null;            
            base.Dispose(disposing);
        }
        #endregion
    }
}

using System.Windows.Forms;
using VALBERA.Windows.Forms;
using SDCModule;

namespace VALBERA.SDCControls.Forms
{
	/// <summary>
	/// 主界面方法的生命
	/// </summary>
	public delegate void MethodInvoker();

	/// <summary>
	/// 主菜单切换的委托
	/// </summary>
	public delegate void SwitchToControlEventHandler();

	/// <summary>
	/// 报警确认更新菜单
	/// </summary>
	/// <param name="listItemIndex">更新项的序列号</param>
	public delegate void OnUpdateListItemEventHandler(int listItemIndex);
}

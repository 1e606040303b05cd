using SelreFen.Application.Core;

namespace VALBERA.UI.HART.Components
{
    /// <summary>
    /// Pressure unit defined by a factor against a reference unit. The unit type is always
    /// UnitType.Pressure. Overloads that take no refUnit use PressureUnit.kPa as the reference.
    /// </summary>
    public class HartPressureUnit : FactorialUnit
    {
        /// <summary>
        /// Defaults: reference kPa, enabled true, isCustomized false. The refUnit overload below
        /// also defaults enabled and isCustomized, but it keeps the given reference unit instead of
        /// kPa.
        /// </summary>
        public HartPressureUnit(short id, string name, string alias, string official, double factor)
            : this(id, name, alias, official, PressureUnit.kPa, factor, true, false)
        {

        }
        /// <summary>単位を初期化する。(自動設定で、isCustomized = falseが与えられます)</summary>
        /// <param name='id'>単位識別値</param>
        /// <param name='name'>単位名称 (新規入力)</param>
        /// <param name='alias'>単位別名 (新規入力)</param>
        /// <param name='official'>公式単位名称 (新規入力)</param>
        /// <param name='factor'>基準単位との交換比</param>
        /// <param name='enabled'>単位の有効化に関する情報</param>
        public HartPressureUnit(short id, string name, string alias, string official, double factor, bool enabled)
            : this(id, name, alias, official, PressureUnit.kPa, factor, enabled, false)
        {

        }
        /// <summary>単位を初期化する。(自動設定で、enabled = true, isCustomized = falseが与えられます)</summary>
        /// <param name='id'>単位識別値</param>
        /// <param name='name'>単位名称 (新規入力)</param>
        /// <param name='alias'>単位別名 (新規入力)</param>
        /// <param name='official'>公式単位名称 (新規入力)</param>
        /// <param name='factor'>基準単位との交換比</param>
        public HartPressureUnit(short id, string name, string alias, string official, FactorialUnit refUnit, double factor)
            : this(id, name, alias, official, refUnit, factor, true, false)
        {

        }
        /// <summary>
        /// 単位を初期化する。
        /// </summary>
        /// <param name="id">単位識別値</param>
        /// <param name="name">単位名称 (新規入力)</param>
        /// <param name="alias">単位別名 (新規入力)</param>
        /// <param name="official">公式単位名称 (新規入力)</param>
        /// <param name="refUnit">参照単位</param>
        /// <param name="factor">参照単位との交換比</param>
        /// <param name="enabled">単位の有効化に関する情報</param>
        /// <param name="isCustomized">カスタム単位かどうかを設定する情報</param>
        public HartPressureUnit(short id, string name, string alias, string official,
                        FactorialUnit refUnit, double factor, bool enabled, bool isCustomized) :
            base(id, name, alias, official, UnitType.Pressure,refUnit, factor, enabled, isCustomized)
        {

        }
    }
}

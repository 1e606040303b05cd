/*
 * Chains device revisions: VDD_0037_3709_02 extends VDD_0037_3709_03 and turns sensor trim mode
 * writes into a no-op, and VDD_0037_3709_01 extends VDD_0037_3709_02, keeping that no-op and
 * reporting CJC fixed value as unavailable.
 */
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
	public class VDD_0037_3709_02 : VDD_0037_3709_03
	{
		public VDD_0037_3709_02(Hart hart, UniqueIdentifier uniqIdentifier)
			: base(hart, uniqIdentifier)
		{
			
		}

		//!
		//! [WriteSensorTrimMode]
		//!  利用無し
		//!
		protected override HartError WriteSensorTrimMode(byte mode)
		{
			// The mode byte is ignored, so callers see success for any value.
			return HartError.NoError;
		}

	}

	public class VDD_0037_3709_01 : VDD_0037_3709_02
	{
		public VDD_0037_3709_01(Hart hart, UniqueIdentifier uniqIdentifier)
			: base(hart, uniqIdentifier)
		{
			
		}

		//!
		//! [CJC固定値利用有り]
		//!  true  : 有り.
		//!  false : 無し.
		//!
		public override bool IsCJCFixedValueEnable01
		{
			get
			{
				return false;
			}
		}
	}
}

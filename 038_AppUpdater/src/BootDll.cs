/*
 * Wraps functions exported by the native boot.dll that read and change boot slot data. Each public
 * method first calls LoadBootData with FilePathHelper.Boot_Data so the native side works on
 * freshly loaded data, then makes one query or change call. SetCurrentSlot returns true only when
 * both the load and SetActiveBootSlot return 0.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;   

namespace App.Updater
{
	public static class BootDll
	{
		/// <summary>
		/// Kept as a const because DllImport arguments must be compile-time constants, so the
		/// static readonly FilePathHelper.Boot_Dll with the same text cannot be used here.
		/// </summary>
		private const string boot_dll = @"FlashDisk\VALBERA\boot.dll";

		[DllImport(boot_dll, EntryPoint = "LoadBootData")]
		static extern int _LoadBootData(string bootFile);
		[DllImport(boot_dll, EntryPoint = "GetNumberSlots")]
		static extern uint _GetNumberSlots();
		[DllImport(boot_dll, EntryPoint = "GetCurrentSlot")]
		static extern uint _GetCurrentSlot();
		[DllImport(boot_dll, EntryPoint = "GetBackupSlot")]
		static extern uint _GetBackupSlot();
		[DllImport(boot_dll, EntryPoint = "MarkBootSuccessful")]
		static extern int _MarkBootSuccessful();
		[DllImport(boot_dll, EntryPoint = "SetActiveBootSlot")]
		static extern int _SetActiveBootSlot(uint slot);
		[DllImport(boot_dll, EntryPoint = "SetSlotAsUnbootable")]
		static extern int _SetSlotAsUnbootable(uint slot);
		[DllImport(boot_dll, EntryPoint = "IsSlotBootable")]
		static extern int _IsSlotBootable(uint slot);
		[DllImport(boot_dll, EntryPoint = "GetSlotName")]
		static extern int _GetSlotName(uint slot, StringBuilder slotName, int slotNameLength);
		[DllImport(boot_dll, EntryPoint = "IsSlotMarkedSuccessful")]
		static extern int _IsSlotMarkedSuccessful(uint slot);
		[DllImport(boot_dll, EntryPoint = "GetValidSlotNumber")]
		static extern int _GetValidSlotNumber();
		[DllImport(boot_dll, EntryPoint = "GetHighestPrioritySlotFromValid")]
		static extern uint _GetHighestPrioritySlotFromValid();
		[DllImport(boot_dll, EntryPoint = "GetStartupFileName")]
		static extern int _GetStartupFileName(StringBuilder startUpFileName, int size);
		[DllImport(boot_dll, EntryPoint = "GetStartupTimeMilliseconds")]
		static extern uint _GetStartupTimeMilliseconds();
		[DllImport(boot_dll, EntryPoint = "GetStartupPath")]
		static extern int _GetStartupPath(StringBuilder startUpFileName, int size);
		

		public static string GetSlotName(uint index)
		{
			Int32 ret = BootDll._LoadBootData(FilePathHelper.Boot_Data);
			// Capacity 16 is passed both to the StringBuilder and as the length argument, so the
			// two must stay equal.
			Int32 slotNameLength = 16;
			StringBuilder name = new StringBuilder(slotNameLength);
			Int32 success=BootDll._GetSlotName(index, name, slotNameLength);
			return name.ToString();           
		}
        
		public static uint GetCurrentSlotIndex()
		{
			Int32 ret = BootDll._LoadBootData(FilePathHelper.Boot_Data);
			return BootDll._GetCurrentSlot();
		}

		public static uint GetBackupSlotIndex()
		{
			Int32 ret = BootDll._LoadBootData(FilePathHelper.Boot_Data);
			return BootDll._GetBackupSlot();
		}

		/// <summary>
		/// A non-zero load result returns false before any attempt to change the active slot.
		/// </summary>
		public static bool SetCurrentSlot(uint index)
		{
			Int32 ret = BootDll._LoadBootData(FilePathHelper.Boot_Data);
			if (ret != 0)
				return false;
			return BootDll._SetActiveBootSlot(index) == 0;
		}
	}
}

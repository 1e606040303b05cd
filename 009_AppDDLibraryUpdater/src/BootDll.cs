/*
 * Wraps a native boot library that tracks boot slots, giving managed code the slot names, the
 * current and backup slot indexes, and a way to change the active slot. Each public method has the
 * library load the boot data file and then makes one native call, so callers need no setup step
 * and no slot state is held on the managed side.
 */
using System;
using System.Runtime.InteropServices;

using VALBERA.UI;

using SelreFen.IO;
using SelreFen.OS;

namespace App.DDLibraryUpdater
{
	public static class BootDll
	{
		/// <summary>
		/// Relative path to the boot data file that is handed to the native loader on every public
		/// call.
		/// </summary>
		public static readonly String Boot_Data = @"FlashDisk\VALBERA\boot.data";

		/// <summary>
		/// Kept const because DllImport attribute arguments must be compile-time constants; every
		/// import below binds to this library.
		/// </summary>
		private const String boot_dll = @"FlashDisk\VALBERA\boot.dll";

		/// <summary>
		/// EntryPoint ties each underscored managed name to the export of the same name without the
		/// underscore.
		/// </summary>
		[DllImport(boot_dll, EntryPoint = "LoadBootData")]
		static extern int _LoadBootData(String bootFile);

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
		static extern int _GetSlotName(uint slot, System.Text.StringBuilder slotName, int slotNameLength);

		[DllImport(boot_dll, EntryPoint = "IsSlotMarkedSuccessful")]
		static extern int _IsSlotMarkedSuccessful(uint slot);

		[DllImport(boot_dll, EntryPoint = "GetValidSlotNumber")]
		static extern int _GetValidSlotNumber();

		[DllImport(boot_dll, EntryPoint = "GetHighestPrioritySlotFromValid")]
		static extern uint _GetHighestPrioritySlotFromValid();

		[DllImport(boot_dll, EntryPoint = "GetStartupFileName")]
		static extern int _GetStartupFileName(System.Text.StringBuilder startUpFileName, int size);

		[DllImport(boot_dll, EntryPoint = "GetStartupTimeMilliseconds")]
		static extern uint _GetStartupTimeMilliseconds();

		[DllImport(boot_dll, EntryPoint = "GetStartupPath")]
		static extern int _GetStartupPath(System.Text.StringBuilder startUpFileName, int size);

		/// <summary>
		/// Every public method reloads boot.data before its native call, so each reads the file's
		/// current state rather than one cached at startup. Only a slot change checks the load result.
		/// </summary>
		public static String GetSlotName(uint index)
		{
			int result = _LoadBootData(Boot_Data);
			// The same value sizes the buffer and is passed as its length, so the two stay in step
			// if it changes.
			int SLOT_NAME_LENGTH = 16;
			System.Text.StringBuilder slotNameChar1 = new System.Text.StringBuilder(SLOT_NAME_LENGTH);
			int getSlotResult = _GetSlotName(index, slotNameChar1, SLOT_NAME_LENGTH);

			return slotNameChar1.ToString();
		}
		public static uint GetCurrentSlotIndex()
		{
			int result = _LoadBootData(Boot_Data);

			return _GetCurrentSlot();
		}
		public static uint GetBackupSlotIndex()
		{
			int result = _LoadBootData(Boot_Data);

			return _GetBackupSlot();
		}
		/// <summary>
		/// Returns true only when the boot data loads and the native call returns 0. Any other
		/// value means the active slot was not set.
		/// </summary>
		public static bool SetCurrentSlot(uint index)
		{
			int result = _LoadBootData(Boot_Data);
			// A failed load returns before the slot is set, so no slot change is made from boot
			// data that did not load.
			if (result != 0)
				return false;

			return (_SetActiveBootSlot(index) == 0);
		}
	}
}

/*
 * Ties an inventory item id to a discovery flag in the save data and to a check delegate supplied
 * by whoever creates the item. The id, cast to int, is the key used for both reading and setting
 * the flag.
 */
using Norlera.Model;
using System.Xml.Serialization;
using System;
using Norlera.Controller;

public class InventoryItemController {
	private Func<bool> m_Check;
	public InventoryItemId Id;
	
	public InventoryItemController( InventoryItemId id, Func<bool> check) {
		Id = id;
		m_Check = check;
	}

	public bool Discovered {
		get {
			return SaveDataController.Instance.InventoryDiscovered( (int)Id );
		}
	}
	public void SetDiscovered (  ) {
		SaveDataController.Instance.SetInventoryDiscovered( (int)Id );
	}
	/// <summary>
	/// Runs the delegate passed to the constructor; it must not be null.
	/// </summary>
	public bool Check() {
		return m_Check();
	}
	/// <summary>
	/// Prefixes the enum name, so item Id X yields "INV_X".
	/// </summary>
	public string StrId {
		get {
			return "INV_" + Id.ToString();
		}
	}
}

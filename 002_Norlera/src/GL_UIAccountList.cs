/*
 * Builds five account rows from a template once. Each refresh then shows every slot either as a
 * named account with select and edit buttons or as an empty slot with an add button. A click
 * raises the matching event with that slot's index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GL_UIAccountList : MonoBehaviour 
{
	#region Attributes
	public GameObject BaseEntry;
	
	public float HOffset = 200;
	float m_HStart;
	
	List<GL_UIAccountEntry> m_Entries;
	#endregion
	
	#region Events
	public event System.Action<int> CreateAccountEvent = delegate(int index){};
	public event System.Action<int> EditAccountEvent = delegate(int index){};
	public event System.Action<int> SelectAccountEvent = delegate(int index){};
	#endregion
	
	#region Mono
	void Awake() 
	{
		
	}
	
	void Start() { UpdateEntries(); }
	#endregion
	
	#region UserFunctions
	public void UpdateEntries()
	{
		// Entries haven't been generated
		if(m_Entries == null)
		{
			// This runs only once, because the template is destroyed at the end of the block and
			// later calls only refresh the rows.
			m_Entries = new List<GL_UIAccountEntry>();
			m_HStart = BaseEntry.transform.localPosition.y;
			
			for(int i = 0; i < 5; ++i)
			{
				GL_UIAccountEntry entry = (Instantiate(BaseEntry) as GameObject).GetComponent<GL_UIAccountEntry>();
				entry.transform.parent = this.transform;
				entry.transform.localScale = Vector3.one;
				// Rows stack downwards from the template: with the template at y 300 and HOffset
				// 200, rows sit at 300, 100, -100, -300 and -500.
				entry.transform.SetLocalY(m_HStart - i*HOffset);
				entry.Index = i;
				
				// Each closure captures its own loop-local entry, so a click reports that row's
				// Index.
				entry.BtnAdd.OnClickEvent += delegate { CreateAccountEvent (entry.Index); };
				entry.BtnEdit.OnClickEvent += delegate { EditAccountEvent(entry.Index); };
				entry.BtnSelect.OnClickEvent += delegate { SelectAccountEvent(entry.Index); };
				
				m_Entries.Add(entry);
			}
			
			Destroy(BaseEntry);
			BaseEntry = null;
		}
		
		string[] accountNames = DataController.Instance.GameData.AccountGlobalController.AccountNames;
		
		for(int i = 0; i < 5; ++i)
		{
			// AccountNames must have at least five items, and a null name marks an empty slot.
			if(accountNames[i] != null)
			{
				m_Entries[i].Select.SetActive(true);
				m_Entries[i].Edit.SetActive(true);
				m_Entries[i].Add.SetActive(false);
				m_Entries[i].LblName.text = accountNames[i];
				
				bool isActive = DataController.Instance.GameData.ActiveAccount == i;
				// The active account's name is drawn opaque white and the others at 40% alpha.
				m_Entries[i].LblName.color = isActive ? Color.white : new Color(1f, 1f, 1f, 0.4f);
			}
			else
			{
				m_Entries[i].Select.SetActive(false);
				m_Entries[i].Edit.SetActive(false);
				m_Entries[i].Add.SetActive(true);
			}
		}
	}
	#endregion
}

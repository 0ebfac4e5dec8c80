using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The module registry of the Modules scene: the modules on the Front and Right walls (top and bottom rows),
/// the total width of each row, and the loft, door and interaction state that applies to all of them.
/// </summary>
public class ConfigurationManager : Singleton< ConfigurationManager >
{
	[System.Serializable]
	public class ModuleConfigChangedEvent : UnityEvent< ModuleBehaviour > {}

	public const ModuleInfo.SideType c_FRONT_SIDE = ModuleInfo.SideType.Front;

	// the scene hands each change on to ModuleArranger.ConfigChanged and SelectionManager.OnConfigChanged
	[SerializeField] protected ModuleConfigChangedEvent m_ConfigurationChanged;

	protected List< ModuleBehaviour > _moduleList = new List< ModuleBehaviour >();
	protected bool _hasLoft;

	// widths in metres; ModuleArranger adds the corner counter's depth while both walls hold a row
	public float TotalWidthFrontTop { get; set; }
	public float TotalWidthFrontBottom { get; set; }
	public float TotalWidthRightTop { get; set; }
	public float TotalWidthRightBottom { get; set; }

	public bool AccessoriesEnabled { get; set; }

	public bool HasLoft
	{
		get { return _hasLoft; }
		set
		{
			_hasLoft = value;
			foreach ( var module in _moduleList )
				module.EnableLoft( _hasLoft );
		}
	}

	public bool DoorOpened
	{
		set
		{
			foreach ( var module in _moduleList )
			{
				if ( value ) module.OpenDoor();
				else module.CloseDoor();
			}
		}
	}

	public void RegisterModule( ModuleBehaviour module )
	{
		_moduleList.Add( module );
		AddWidth( module, module.Info.Width );
		Debug.Log( "Module " + module.Info.Id + " registered on " + module.Side + " " + module.Info.Pos );
		m_ConfigurationChanged.Invoke( module );
	}

	public void DeRegisterModule( ModuleBehaviour module )
	{
		if ( _moduleList.Remove( module ) )
		{
			AddWidth( module, -module.Info.Width );
			m_ConfigurationChanged.Invoke( null );
		}
	}

	protected void AddWidth( ModuleBehaviour module, float width )
	{
		bool top = module.Info.Pos == ModuleInfo.PosType.Top;
		if ( module.Side == c_FRONT_SIDE )
		{
			if ( top ) TotalWidthFrontTop += width;
			else TotalWidthFrontBottom += width;
		}
		else
		{
			if ( top ) TotalWidthRightTop += width;
			else TotalWidthRightBottom += width;
		}
	}

	// pos "Top"/"Bottom", side "Front"/"Right"; null takes all
	public ModuleBehaviour[] GetModuleList( string pos = null, string side = null )
	{
		return _moduleList.FindAll( x => ( pos == null || x.Info.Pos.ToString() == pos ) && ( side == null || x.Side.ToString() == side ) ).ToArray();
	}

	// a new module goes on the wall in view (ModuleManager.CreateModule): it must fit in what is left of its row
	public bool IsNewModuleSupported( ModuleInfo modInfo )
	{
		bool front = ModuleManager.Instance.CurrentSide == c_FRONT_SIDE;
		bool top = modInfo.Pos == ModuleInfo.PosType.Top;
		float used = front ? ( top ? TotalWidthFrontTop : TotalWidthFrontBottom ) : ( top ? TotalWidthRightTop : TotalWidthRightBottom );
		float wallLength = front ? ResizeRoom.Instance.RoomWidth : ResizeRoom.Instance.RoomLength;

		if ( used + modInfo.Width > wallLength )
		{
			Debug.Log( "No room on the wall for module " + modInfo.Id );
			return false;
		}
		return true;
	}

	public void EnableInteraction( bool enable )
	{
		foreach ( var module in _moduleList )
			module.InteractionDisabled = !enable;
	}

	// with a module selected only that one reacts (taps, no drag); else all do
	public void UpdateInteraction()
	{
		ModuleBehaviour selected = SelectionManager.Instance.CurSelectedModule;
		if ( selected == null )
		{
			EnableInteraction( true );
			return;
		}

		foreach ( var module in _moduleList )
		{
			if ( module == selected ) module.UpdateInteractionModuleMode();
			else module.InteractionDisabled = true;
		}
	}

	public void CloseOtherDoors( ModuleBehaviour module )
	{
		foreach ( var other in _moduleList )
		{
			if ( other != module )
				other.CloseDoor();
		}
	}
}

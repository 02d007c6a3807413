/*
 * Shows a settings panel, toggled with space, whose sliders read and write values on other scripts
 * by reflection. Start fixes the panel rect and finds the scripts by component name. OnGUI reads
 * values through GetMember and writes slider results back through SetMember on each GUI pass.
 */
using UnityEngine;
using System.Reflection;

[System.Serializable]
public class _SettingsToKILL : MonoBehaviour
{
	
public 	int SettingsDisplayWidth=240;
public  int SettingsDisplayHeight=150;
public  bool SettingsDisplayCentered=true;
public  GameObject MouseLookX_Gameobject;
public  GameObject MouseLookY_Gameobject;

private object MouseLookX_script;
private object MouseLookY_script;
private object OneClickAndGo_script;
private Rect SettingsDisplayRect;
private bool ViewSettings;

void Start()
{
	if ( SettingsDisplayCentered ){
		// Integer division centres the box: a 240x150 box on a 1024x768 screen starts at (392,
		// 309). The rect is computed only once, so later resizes are not followed.
		SettingsDisplayRect= new Rect( Screen.width/2 - SettingsDisplayWidth/2, Screen.height/2  - SettingsDisplayHeight/2, SettingsDisplayWidth, SettingsDisplayHeight);
	}else{
		 SettingsDisplayRect= new Rect(20, 20, SettingsDisplayWidth, SettingsDisplayHeight);
	}
	MouseLookX_script=MouseLookX_Gameobject.GetComponent("JS_MouseLook_WhenMouseDown");
	MouseLookY_script=MouseLookY_Gameobject.GetComponent("JS_MouseLook_WhenMouseDown");
	OneClickAndGo_script=this.gameObject.GetComponent("OneClickAndGo");
}

void Update()
{
	if ( Input.GetKeyDown ("space")){
		ViewSettings=!ViewSettings;
	}
}


void OnGUI()
{
	if (ViewSettings){
		GUILayout.BeginArea(SettingsDisplayRect, "Settings", "Box");
		GUILayout.BeginVertical();
		GUILayout.Space (20);
		GUILayout.Label("Rotation Sensitivity : "+GetMember(MouseLookX_script, "sensitivityX"));
		// The slider value goes to sensitivityY first, and SetMember returns it, so the same value
		// then goes to sensitivityX. The slider always shows the X value.
		SetMember(MouseLookX_script, "sensitivityX", SetMember(MouseLookY_script, "sensitivityY", GUILayout.HorizontalSlider(System.Convert.ToSingle(GetMember(MouseLookX_script, "sensitivityX")), 0.5f, 20)));
		
		GUILayout.Label("Displacement Speed : "+GetMember(OneClickAndGo_script, "MetersBySeconds")+" m/sec.");
		SetMember(OneClickAndGo_script, "MetersBySeconds", GUILayout.HorizontalSlider(System.Convert.ToSingle(GetMember(OneClickAndGo_script, "MetersBySeconds")), 0.5f, 20));
		
		GUILayout.Space (10);
		if ( GUILayout.Button ("Default")){
			// Only X is reset here; the next GUI pass reads X as 10 and the slider copies it to Y.
			SetMember(MouseLookX_script, "sensitivityX", 10f);
			SetMember(OneClickAndGo_script, "MetersBySeconds", 1f);
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();			
	}
}

/// <summary>
/// The name must be a public field or property of the target's runtime type; a field is tried
/// first.
/// </summary>
private static object GetMember(object target, string name)
{
	System.Type type = target.GetType();
	FieldInfo field = type.GetField(name);
	if (field != null)
		return field.GetValue(target);
	return type.GetProperty(name).GetValue(target, null);
}

private static float SetMember(object target, string name, float value)
{
	System.Type type = target.GetType();
	FieldInfo field = type.GetField(name);
	if (field != null)
		field.SetValue(target, value);
	else
		type.GetProperty(name).SetValue(target, value, null);
	return value;
}

}

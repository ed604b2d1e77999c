using UnityEngine;

/// <summary>
/// Help page of one domino kind: its sprite, localised name and description.
/// </summary>
public class NewBlockManager : MonoBehaviour {
	public UISprite sprite;
	public SL_NGUILabel nameLabel;
	public SL_NGUILabel textLabel;

	// spriteName is one of HelpManager.spriteNames; its description is the MAIN TIP of the same kind
	public void Show(string spriteName) {
		sprite.spriteName = spriteName;
		nameLabel.localizedKey = string.Format("d_{0}_nm", spriteName.Split('_')[1]);
		nameLabel.Notify();
		textLabel.localizedKey = "MAIN TIP" + (System.Array.IndexOf(HelpManager.spriteNames, spriteName) + 1);
		textLabel.Notify();
	}
}

/*
 * Passes text through the base processing unchanged and adds a "[Ver]" to "1.0" change after the
 * standard changes.
 */
using UnityEngine;

public class FlyMeTextProcessor : TextProcessor {
	
	public override string ProcessText(int id, string text) {
		return base.ProcessText(id, text);
	}
	
	public override void LoadChanges () {
		LoadStandardChanges ();
		Changes.Add ( "[Ver]", "1.0" );
	}
}

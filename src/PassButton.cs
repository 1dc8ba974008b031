/// <summary>
/// Passes: with nothing selected the move sent is empty.
/// </summary>
public class PassButton : PlayButton {
	protected override void Send () {
		_userPlayer.DeselectAll ();
		_userPlayer.SendMove ();
	}
}

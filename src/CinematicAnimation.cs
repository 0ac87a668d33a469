/// <summary>
/// Names two cinematic animations: sitting down and raising a lantern.
/// </summary>
public enum CinematicAnimation {
	sit,
	raiseLantern
}

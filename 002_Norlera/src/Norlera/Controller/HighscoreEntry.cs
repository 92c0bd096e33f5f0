/*
 * Holds a score with the name it belongs to and prints them as "name - score".
 */
namespace Norlera.Controller {
public class HighscoreEntry {
	public int Score;
	public string Name;

	public HighscoreEntry( int score, string name ) {
		Score = score;
		Name = name;
	}
	public override string ToString() {
		// A name N with score 120 prints as "N - 120".
		return string.Format( Name + " - " + Score );
	}
}
}

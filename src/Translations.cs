/// <summary>
/// Text helpers for the menus.
/// </summary>
public class Translations {
	/// <summary>
	/// Word wrap: words are put on a line while it stays within lineLength characters; a longer
	/// word stands alone on its line. Lines are joined with "\n".
	/// </summary>
	public static string wrapText(string text, float lineLength) {
		if (text == null)
			return "";
		string result = "";
		string line = "";
		foreach (string word in text.Split(' ')) {
			if (word.Length == 0)
				continue;
			if (line.Length == 0)
				line = word;
			else if (line.Length + 1 + word.Length <= lineLength)
				line += " " + word;
			else {
				result += line + "\n";
				line = word;
			}
		}
		return result + line;
	}
}

// Stand-in for the SimpleJSON library: two game files import its namespace but call nothing of it, so only its node type is here.
namespace SimpleJSON {
	public abstract class JSONNode {
	}
}

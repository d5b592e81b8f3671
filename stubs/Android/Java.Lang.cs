// Stand-in for the Java bindings of Mono.Android (no Android workload here): only the members this app calls.

namespace Java.Lang;

// Base class of every Java-side object; the app derives its action-mode callbacks from it.
public class Object
{
}

// Java's text type, used for menu item titles.
public interface ICharSequence
{
}

// the event types stay global: the game's files use them without this import
namespace com.norsalin.events {
}

public interface IEvent {
	
	string GetName ();
}

/// <summary>
/// A component of a pooled object: Activate when a copy is reused from the pool, Deactivate when
/// it goes back.
/// </summary>
public interface IPoolable {
	void Activate();
	void Deactivate();
}

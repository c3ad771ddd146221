/// <summary>
/// Called by ObjectPooler each time the object is taken from its pool.
/// </summary>
public interface IPooledObject
{
    void OnObjectSpawn();
}

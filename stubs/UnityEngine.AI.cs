// Stand-in for Unity's navigation agent: a component type only.
namespace UnityEngine.AI;

public class NavMeshAgent : Component { }

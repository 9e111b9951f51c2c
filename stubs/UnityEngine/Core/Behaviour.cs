// Stands in for UnityEngine.Behaviour: a component that can be enabled; MonoBehaviours get OnEnable/OnDisable.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled)
					return;
				m_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && !destroyed && m_go.activeInHierarchy)
					Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}

/*
 * Process-wide registry that maps each renderer category to at most one
 * CustomTrailSectionRenderer, reached through a lazily created singleton.
 */
using System.Collections.Generic;

public class SectionRendererHub {
	public enum Type {
		SHELL,
		TRAIL,
		HUD,
		MAP,
		UI,
		SHELL_TRAIL,
		SOLDIER,
		LINE,
		MISC
	};
	
	private static SectionRendererHub instance;
	private Dictionary<Type, CustomTrailSectionRenderer> trailSectionRenderers = new Dictionary<Type, CustomTrailSectionRenderer>();
	
	private SectionRendererHub() {
	}
	
	public void registerRenderer(Type type, CustomTrailSectionRenderer trailSectionRenderer) {
		// Dictionary.Add throws if this type already has a renderer, so unregister first to
		// replace one.
		trailSectionRenderers.Add(type, trailSectionRenderer);
	}
	
	public void unregisterRenderer(Type type) {
		trailSectionRenderers.Remove(type);
	}
	
	public CustomTrailSectionRenderer getRenderer(Type type) {
		// An unregistered type yields null, so callers must check before use.
		if (trailSectionRenderers.ContainsKey(type))
			return trailSectionRenderers[type];
		else
			return null;
	}
	
	public static SectionRendererHub Instance {
		get {
			if (instance == null)
				instance = new SectionRendererHub();
			return instance;
		}
	}
}

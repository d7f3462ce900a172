/*
 * Provides a string-keyed event system for MonoBehaviours: EventDispatcher maps each event type to
 * a Dispatcher holding one combined handler delegate. DispatchEvent stamps the event's target and
 * invokes that delegate, and events of a type with no entry are dropped silently.
 */
using System;
using System.Collections.Generic;
namespace Obnelio.Generics{
	
	/// <summary>
	/// Holds the combined handler for one event type; Dispatch passes the event alone.
	/// </summary>
	internal sealed class Dispatcher
	{
		/// <summary>
		/// Handlers combine through delegate += and run in the order they were added; -= removes
		/// the last matching occurrence.
		/// </summary>
		internal event EventHandler handler;
		public Dispatcher(){}
		
		
		internal void Dispatch(Event e){ if(handler != null){ this.handler.Invoke(e); } }
		internal void Destroy() {
			handler = null;
		}
	}
	
	
	
	
	public class Event:EventArgs{
		
		/// <summary>
		/// Set at dispatch time, so an Event object dispatched again gets its target overwritten.
		/// </summary>
		public object target { get; internal set; }
		public string type { get; protected set; }
		public object data { get; protected set; }
			
		
		
		
		public Event(string type, object data = null){
			this.type = type;
			this.data = data;
		}
		public override string ToString(){
			return "target:"+target+ " type:"+type+" data:"+data;
		}
	}
	
	
	
		
	
		
	public class EventDispatcher:UnityEngine.MonoBehaviour{
		
		
	
		
		private Dictionary<string, Dispatcher> _dictionary = new Dictionary<string, Dispatcher>();
		
		
		
		
		public EventDispatcher(){
			
		}
		/// <summary>
		/// Adding the same handler twice makes it run twice per dispatch.
		/// </summary>
		public void AddEventListener(string type, EventHandler handler){
			
			if(_dictionary.ContainsKey(type))
			{
				_dictionary[type].handler += handler;
			}else{
				Dispatcher dss = new Dispatcher();
				dss.handler += handler;
				_dictionary.Add(type, dss);
			}
		}
		
		/// <summary>
		/// Removing the last handler leaves an empty Dispatcher in the map; the null check in
		/// Dispatch makes that harmless.
		/// </summary>
		public void RemoveEventListener(string type, EventHandler handler) {
			if (_dictionary.ContainsKey(type)) {
				_dictionary[type].handler -= handler;
			}
		}
		
		public void DispatchEvent(Event e) {
			e.target = this;
		
			if (_dictionary.ContainsKey(e.type)) {
				_dictionary[e.type].Dispatch(e);
			}
		}
		
		
		public void DispatchEvent(object sender, Event e) {
				e.target = sender;
				if (_dictionary.ContainsKey(e.type)) {
					_dictionary[e.type].Dispatch(e);
				}
			}
		
		
		public void RemoveAllListeners(string type) {
			if (!_dictionary.ContainsKey(type))
			return;
			
			
			_dictionary[type].Destroy();
			_dictionary.Remove(type);
		}
		public void RemoveAllListeners() {
			foreach (string key in _dictionary.Keys) {
				_dictionary[key].Destroy();
			}_dictionary.Clear();
		}
			
		/// <summary>
		/// Sets _dictionary to null, so any later add, remove or dispatch on this instance throws
		/// NullReferenceException; call it last.
		/// </summary>
		public void Destroy(){
			foreach (Dispatcher g in _dictionary.Values) { g.Destroy(); }
			_dictionary.Clear();
			_dictionary = null;
		}
		
		
    
	}
	
}

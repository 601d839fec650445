// Stand-in for UniRx (Reactive Extensions for Unity): the streams, operators, ReactiveProperty and
// CompositeDisposable that the game's scripts chain. Frame streams and coroutine streams run on a
// hidden MonoBehaviour (MainThreadDispatcher) in the engine's player loop, on its virtual clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default = new Unit();
	}

	/// <summary>Which frame message ObserveEveryValueChanged polls on.</summary>
	public enum FrameCountType { Update }

	public interface IConnectableObservable<T> : IObservable<T>
	{
		IDisposable Connect();
	}

	/// <summary>Runs its action once, on the first Dispose.</summary>
	sealed class Disposer : IDisposable
	{
		Action action;
		public Disposer(Action action) { this.action = action; }
		public void Dispose()
		{
			Action a = action;
			action = null;
			a?.Invoke();
		}
	}

	/// <summary>The link from an operator to its source; disposing it before the source's Subscribe returns ends that subscription as soon as it does.</summary>
	sealed class Link : IDisposable
	{
		IDisposable upstream;
		bool disposed;
		public void Set(IDisposable d)
		{
			if (disposed) d?.Dispose();
			else upstream = d;
		}
		public void Dispose()
		{
			if (disposed) return;
			disposed = true;
			upstream?.Dispose();
			upstream = null;
		}
	}

	/// <summary>An observer from actions; it takes nothing after it has completed, failed or been stopped.</summary>
	sealed class Observer<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;
		bool stopped;

		public Observer(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			this.onNext = onNext;
			this.onError = onError;
			this.onCompleted = onCompleted;
		}
		public void Stop() { stopped = true; }
		public void OnNext(T value) { if (!stopped) onNext(value); }
		public void OnError(Exception error)
		{
			if (stopped) return;
			stopped = true;
			if (onError == null) ExceptionDispatchInfo.Capture(error).Throw();
			onError(error);
		}
		public void OnCompleted()
		{
			if (stopped) return;
			stopped = true;
			onCompleted?.Invoke();
		}
	}

	sealed class Stream<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;
		public Stream(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
		public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
	}

	public class Subject<T> : IObservable<T>, IObserver<T>
	{
		readonly List<IObserver<T>> observers = new List<IObserver<T>>();
		bool completed;

		public void OnNext(T value)
		{
			if (completed) return;
			foreach (IObserver<T> o in observers.ToArray())
				if (observers.Contains(o)) o.OnNext(value);
		}
		public void OnError(Exception error)
		{
			if (completed) return;
			completed = true;
			foreach (IObserver<T> o in observers.ToArray()) o.OnError(error);
			observers.Clear();
		}
		public void OnCompleted()
		{
			if (completed) return;
			completed = true;
			foreach (IObserver<T> o in observers.ToArray()) o.OnCompleted();
			observers.Clear();
		}
		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (completed) { observer.OnCompleted(); return new Disposer(null); }
			observers.Add(observer);
			return new Disposer(() => observers.Remove(observer));
		}
	}

	sealed class Connectable<T> : IConnectableObservable<T>
	{
		readonly IObservable<T> source;
		readonly Subject<T> subject = new Subject<T>();
		IDisposable connection;

		public Connectable(IObservable<T> source) { this.source = source; }
		public IDisposable Subscribe(IObserver<T> observer) { return subject.Subscribe(observer); }
		public IDisposable Connect()
		{
			if (connection == null) connection = source.Subscribe(subject);
			return new Disposer(() => { connection?.Dispose(); connection = null; });
		}
	}

	/// <summary>A value whose changes are a stream: a subscriber gets the current value at once, then each new one that differs.</summary>
	public class ReactiveProperty<T> : IObservable<T>, IDisposable
	{
		readonly Subject<T> changes = new Subject<T>();
		readonly IDisposable source;
		T value;
		bool hasValue;

		public ReactiveProperty() : this(default(T)) { }
		public ReactiveProperty(T initialValue)
		{
			value = initialValue;
			hasValue = true;
		}
		/// <summary>Follows a stream; it has no value until the stream gives one.</summary>
		internal ReactiveProperty(IObservable<T> source)
		{
			this.source = source.Subscribe(new Observer<T>(v => Value = v, changes.OnError, changes.OnCompleted));
		}

		public T Value
		{
			get { return value; }
			set
			{
				if (hasValue && EqualityComparer<T>.Default.Equals(this.value, value)) return;
				this.value = value;
				hasValue = true;
				changes.OnNext(value);
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			IDisposable d = changes.Subscribe(observer);
			if (hasValue) observer.OnNext(value);
			return d;
		}

		public void Dispose()
		{
			source?.Dispose();
			changes.OnCompleted();
		}

		public override string ToString() { return value == null ? "(null)" : value.ToString(); }
	}

	public sealed class CompositeDisposable : IDisposable
	{
		readonly List<IDisposable> items = new List<IDisposable>();
		bool disposed;

		/// <summary>Keeps a disposable until Dispose; one added after Dispose is disposed at once.</summary>
		public void Add(IDisposable item)
		{
			if (item == null) throw new ArgumentNullException("item");
			if (disposed) item.Dispose();
			else items.Add(item);
		}

		public void Dispose()
		{
			if (disposed) return;
			disposed = true;
			IDisposable[] all = items.ToArray();
			items.Clear();
			foreach (IDisposable d in all) d.Dispose();
		}
	}

	/// <summary>
	/// The hidden object of the running hierarchy that drives every frame stream from its Update and
	/// runs the coroutine streams. It is made on first use and outlives level loads; a reset of the
	/// engine ends it with its streams.
	/// </summary>
	sealed class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance;
		readonly List<Action> updates = new List<Action>();

		internal static MainThreadDispatcher Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("MainThreadDispatcher");
					go.hideFlags = HideFlags.HideInHierarchy;
					DontDestroyOnLoad(go);
					instance = go.AddComponent<MainThreadDispatcher>();
				}
				return instance;
			}
		}

		/// <summary>Calls the action on each Update until the returned disposable is disposed.</summary>
		internal IDisposable OnUpdate(Action action)
		{
			updates.Add(action);
			return new Disposer(() => updates.Remove(action));
		}

		void Update()
		{
			foreach (Action a in updates.ToArray())
			{
				if (!updates.Contains(a)) continue;
				try
				{
					a();
				}
				catch (Exception e)
				{
					// A stream whose subscriber throws ends there, and the error is logged.
					updates.Remove(a);
					Debug.LogException(e);
				}
			}
		}
	}

	public static class Observable
	{
		/// <summary>The frame count since subscribing (0, 1, 2, …), once each frame from the next frame on.</summary>
		public static IObservable<long> EveryUpdate()
		{
			return new Stream<long>(observer =>
			{
				int subscribedFrame = Time.frameCount;
				long count = 0;
				return MainThreadDispatcher.Instance.OnUpdate(() =>
				{
					if (Time.frameCount != subscribedFrame) observer.OnNext(count++);
				});
			});
		}

		/// <summary>Runs the coroutine on the dispatcher for each subscriber; it gives one Unit at the end (or one each yield) and completes.</summary>
		public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false)
		{
			return new Stream<Unit>(observer =>
			{
				bool stopped = false;
				MainThreadDispatcher dispatcher = MainThreadDispatcher.Instance;
				Coroutine co = dispatcher.StartCoroutine(RunCoroutine(coroutine(), observer, publishEveryYield, () => stopped));
				return new Disposer(() =>
				{
					stopped = true;
					if (dispatcher != null) dispatcher.StopCoroutine(co);
				});
			});
		}

		static IEnumerator RunCoroutine(IEnumerator routine, IObserver<Unit> observer, bool publishEveryYield, Func<bool> stopped)
		{
			while (routine.MoveNext())
			{
				yield return routine.Current;
				if (stopped()) yield break;
				if (publishEveryYield) observer.OnNext(Unit.Default);
			}
			if (!publishEveryYield) observer.OnNext(Unit.Default);
			observer.OnCompleted();
		}

		/// <summary>The value of the property on subscribing, then each frame where it differs from the last one given.</summary>
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update)
			where TSource : class
		{
			return new Stream<TProperty>(observer =>
			{
				TProperty last = propertySelector(source);
				observer.OnNext(last);
				return MainThreadDispatcher.Instance.OnUpdate(() =>
				{
					TProperty now = propertySelector(source);
					if (EqualityComparer<TProperty>.Default.Equals(last, now)) return;
					last = now;
					observer.OnNext(now);
				});
			});
		}

		public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source)
		{
			return new ReactiveProperty<T>(source);
		}

		/// <summary>Every stream of this stand-in already gives its values on the main thread, so they pass on as they come.</summary>
		public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
		{
			return source;
		}

		/// <summary>A coroutine on the dispatcher that subscribes and ends when the stream completes or fails.</summary>
		public static Coroutine StartAsCoroutine<T>(this IObservable<T> source)
		{
			return MainThreadDispatcher.Instance.StartCoroutine(WaitForEnd(source));
		}

		static IEnumerator WaitForEnd<T>(IObservable<T> source)
		{
			bool done = false;
			IDisposable subscription = source.Subscribe(new Observer<T>(_ => { }, e => { done = true; Debug.LogException(e); }, () => done = true));
			while (!done) yield return null;
			subscription.Dispose();
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			Observer<T> observer = new Observer<T>(onNext, null, null);
			IDisposable subscription = source.Subscribe(observer);
			return new Disposer(() =>
			{
				observer.Stop();
				subscription.Dispose();
			});
		}

		/// <summary>An operator: the sink turns the downstream observer (and the link to dispose on early completion) into the source's observer.</summary>
		static IObservable<R> Pipe<T, R>(IObservable<T> source, Func<IObserver<R>, Link, Action<T>> sink)
		{
			return new Stream<R>(observer =>
			{
				Link link = new Link();
				Action<T> onNext = sink(observer, link);
				link.Set(source.Subscribe(new Observer<T>(onNext, observer.OnError, observer.OnCompleted)));
				return link;
			});
		}

		public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector)
		{
			return Pipe<T, R>(source, (o, link) => v => o.OnNext(selector(v)));
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Pipe<T, T>(source, (o, link) => v => { if (predicate(v)) o.OnNext(v); });
		}

		/// <summary>The first count values, then completion and the end of the source's subscription.</summary>
		public static IObservable<T> Take<T>(this IObservable<T> source, int count)
		{
			return Pipe<T, T>(source, (o, link) =>
			{
				int taken = 0;
				return v =>
				{
					if (taken >= count) return;
					taken++;
					o.OnNext(v);
					if (taken < count) return;
					o.OnCompleted();
					link.Dispose();
				};
			});
		}

		public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
		{
			return Pipe<T, T>(source, (o, link) =>
			{
				int skipped = 0;
				return v =>
				{
					if (skipped < count) skipped++;
					else o.OnNext(v);
				};
			});
		}

		/// <summary>Lists of count values, a new one starting every skip values (Buffer(2, 1) gives each value with the one before it).</summary>
		public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count, int skip)
		{
			return new Stream<IList<T>>(observer =>
			{
				List<List<T>> open = new List<List<T>>();
				int index = 0;
				Link link = new Link();
				link.Set(source.Subscribe(new Observer<T>(v =>
				{
					if (index++ % skip == 0) open.Add(new List<T>(count));
					foreach (List<T> buffer in open) buffer.Add(v);
					if (open.Count > 0 && open[0].Count == count)
					{
						List<T> full = open[0];
						open.RemoveAt(0);
						observer.OnNext(full);
					}
				}, observer.OnError, () =>
				{
					foreach (List<T> buffer in open) observer.OnNext(buffer);
					open.Clear();
					observer.OnCompleted();
				})));
				return link;
			});
		}

		/// <summary>One shared subscription to the source, made by Connect, for all subscribers.</summary>
		public static IConnectableObservable<T> Publish<T>(this IObservable<T> source)
		{
			return new Connectable<T>(source);
		}
	}
}

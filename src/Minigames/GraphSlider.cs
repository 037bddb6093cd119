/*
 * Moves a draggable slider along a graph of SliderPath segments joined at SliderPoint nodes, with
 * one slider held by each point. At rest the slider holds CurrentPoint, and NearestPaths lists
 * every path touching that point. A drag picks the nearest spot on those paths, and SetTarget
 * turns it into LocalTargetPos along CurrentPath. UpdatePosition eases CurrentPos toward that
 * target and carries it onto the next path when it leaves 0..1. On drop the target is rounded to a
 * path end, and on arrival the slider claims that point, which is saved by name and compared with
 * TargetPoint.
 */
using PRIRATIX;
using UnityEngine;
using DG.Tweening;

namespace Minigames
{
	public class GraphSlider : PuzzleSlider
	{
		/// Стартовая точка
		[Tooltip("Стартовая точка")]
		public SliderPoint          	 CurrentPoint;       
		/// целевая точка. Все слайдеры с заданной целевой точкой должны находиться в ней, чтобы игра была пройдена.
		[Tooltip("целевая точка. Все слайдеры с заданной целевой точкой должны находиться в ней, чтобы игра была пройдена.")]
		public SliderPoint				TargetPoint;
		
		/// <summary>
		/// Count of valid entries at the front of NearestPaths; the array has 10 slots, so a
		/// point's paths, or the current path plus the other paths at both its ends, must fit.
		/// </summary>
		int PathsCount;
		SliderPath[] NearestPaths = new SliderPath[10];
		SliderPath CurrentPath;
		/// <summary>
		/// Progress along CurrentPath, from 0 at Point1 to 1 at Point2; it briefly leaves this
		/// range while crossing onto an adjacent path.
		/// </summary>
		float CurrentPos;
		
		/// <summary>
		/// Target in CurrentPath's 0..1 coordinates; values past 0 or 1 mean the target lies on a
		/// neighbouring path beyond that end.
		/// </summary>
		float LocalTargetPos;

		/// <summary>
		/// Set when an end of CurrentPath is held by another slider; ClosedDir is -1 when Point1 is
		/// the blocked end and 1 when Point2 is.
		/// </summary>
		bool bClosedWay = false;
		int ClosedDir;

		SliderPath TargetPath;
		float TargetPos;
		bool bDragging;

		protected void Start()
		{
			// While this flag is set, Update stops easing and Drag_OnDragMove steps the motion
			// itself; Drag_OnDrop clears it.
			OnMoveBegin += (item) => { bDragging = true; };
			LoadPosition();
			CheckForWin();
		}

		// Обработка текущей точки. Если в SliderPoint уже есть слайдер, то устанавливаем фделанную ранее точку (BackupPoint).
		SliderPoint SetCurrentPoint(SliderPoint currentPoint, SliderPoint BackupPoint, bool bRefreshPaths)
		{
			if (CurrentPoint == null) return null;

			// A point held by another slider is swapped for BackupPoint, so with a backup given
			// two sliders do not share a point.
			if (BackupPoint && currentPoint.Slider!=null && currentPoint.Slider!=this)
				currentPoint = BackupPoint;

			if (CurrentPoint == null)
				return null;

			if (CurrentPoint != currentPoint)
			{
				CurrentPoint.RemoveSlider();
				CurrentPoint = currentPoint;
			}
			CurrentPoint.SetSlider(this);

			if (bRefreshPaths)
			{
				// Back at rest: the candidates become every path leaving the point, and any
				// in-progress path or target is dropped.
				PathsCount=0;
				AddPointToCurrentPaths(CurrentPoint, null);
				transform.position = CurrentPoint.transform.position;
				bClosedWay = false;
				CurrentPath = null;
				TargetPath = null;
				CheckForWin();
			}
			return currentPoint;
		}

		//Игропрактическое задание пути. Т.е. добавляем в заполняем ближайшие к CurrentPoint пути, по которым возможно будет совершать ход
		void AddPointToCurrentPaths(SliderPoint point, SliderPath ExceptPath)
		{
			foreach (var path in point.Paths)
			{
				if (path != ExceptPath)
					NearestPaths[PathsCount++] = path;
			}
		}

		//Устанавливаем текущий путь. Предыдущий закрываем и очищаем ближние пути. Добавляет в список ближних путей только один текущий.
		void SetCurrentPath(SliderPath pth)
		{
			if (CurrentPath==pth)
				return;

			if (CurrentPath!=null)
			{
				// When moving from one path to the next, CurrentPoint becomes the joint the two
				// share, without rebuilding the candidate list.
				var pointStart1 = CurrentPath.GetDirectionToPath(pth) > 0 ? CurrentPath.Point2 : CurrentPath.Point1;
				if (CurrentPoint!=pointStart1)
					SetCurrentPoint(pointStart1, null, false);
			}

			CurrentPath = pth;

			// Тут разбираемся с замкнутым путем. Если у конечных точек есть закрывающий слайдер - то это замкнутый путь
			bClosedWay = true;
			if (CurrentPath.Point1.Slider!=null && CurrentPath.Point1.Slider!=this)
			{
				ClosedDir = -1;
			}
			else if (CurrentPath.Point2.Slider!=null && CurrentPath.Point2.Slider!=this)
			{
				ClosedDir = 1;
			}
			else
			{
				bClosedWay = false;
			}
			// While on a path the candidates are that path plus the other paths at both of its
			// ends, so a drag reaches only adjacent segments.
			PathsCount = 1;
			NearestPaths[0] = pth;

			AddPointToCurrentPaths(CurrentPath.Point1, pth);
			AddPointToCurrentPaths(CurrentPath.Point2, pth);
		}
		
		// Проверяем, какой ближе из ближайших путей (PathsCount путей всего) к текущему положению drag'а
		protected override void Drag_OnDragMove(DragableObject obj)
		{
			float resPathTime = 0;
			int resPathInd = 0;
			float resSqrDist = 100000000;

			string logs = string.Empty;
			// Keeps the candidate whose nearest point to the dragged object is closest in squared
			// distance; on a tie the earlier path wins.
			for (int i=0; i<PathsCount; i++)
			{
				var pathTime = GetNearestPositionOnPath(obj.transform, NearestPaths[i].Path, obj.transform.position);
				var vec = NearestPaths[i].Path.tween.PathGetPoint(pathTime)-obj.transform.position;
				var sqrdist = vec.sqrMagnitude;
				logs += "("+NearestPaths[i].name +": "+ sqrdist.ToString("0.00") + ") ";
				if (sqrdist < resSqrDist)
				{
					resPathInd = i;
					resPathTime = pathTime;
					resSqrDist = sqrdist;
				}
			}
			SetTarget(NearestPaths[resPathInd], resPathTime);
			
			UpdatePosition();
		}
		
		void SetTarget(SliderPath sliderPath, float target_pos)
		{
			if (CurrentPath==null) 
			{
				// Starting from rest, CurrentPos begins at whichever end of the chosen path is
				// CurrentPoint.
				CurrentPos = sliderPath.Point1==CurrentPoint ? 0 : 1;
				SetCurrentPath(sliderPath);
			}
			TargetPos = target_pos;
			TargetPath = sliderPath;

			if (TargetPath!=CurrentPath)
			{
				int d1 = CurrentPath.GetDirectionToPath(TargetPath);
				int d2 = TargetPath.GetDirectionToPath(CurrentPath);
				// Maps the neighbour's position onto this path's axis past the shared end.
				// Example: d1 = 1, d2 = -1, TargetPos 0.3 gives 1 + 0.3 = 1.3; d1 = -1, d2 = 1,
				// TargetPos 0.8 gives 0 - 0.2 = -0.2.
				LocalTargetPos = (d1<0 ? 0 : 1) + d1 * (d2 < 0 ? TargetPos : 1f-TargetPos);
			}
			else
				LocalTargetPos = target_pos;

			if (bClosedWay) 
			{
				LocalTargetPos = TrimTargetForClosedWay(LocalTargetPos, ClosedDir);
			}
		}

		float TrimTargetForClosedWay(float pos, int dir)
		{
			// Measures from the free end, cuts the pull to a third and caps it at halfway. With
			// dir 1, 0.9 becomes 0.3 and 1.8 becomes 0.5; with dir -1, 0.1 becomes 0.7.
			if (dir < 0)
				pos = 1f-pos;
			pos /= 3f;
			if (pos > 0.5f)
				pos = 0.5f;
			if (dir < 0)
				pos = 1f-pos;

			return pos;
		}
		
		void Update()
		{
			if (!bDragging)
				UpdatePosition();
		}
		
		void UpdatePosition()
		{
			if (TargetPath!=null)
			{
				// Exponential easing with a factor of ten times the smoothed frame time.
				CurrentPos = Mathf.Lerp(CurrentPos, LocalTargetPos, Time.smoothDeltaTime*1f/0.1f);
				
				if (CurrentPos>1)
				{
					// Overflow past Point2 continues on TargetPath; if that path joins at its own
					// Point2, the leftover counts back from 1, e.g. 1.2 becomes 0.8.
					CurrentPos-=1;
					// auto move to next path
					int dir = TargetPath.GetDirectionToPath(CurrentPath);
					if (dir>0)
						CurrentPos = 1f-CurrentPos;
					SetCurrentPath(TargetPath);
					LocalTargetPos = TargetPos;

					if (bClosedWay) 
					{
						LocalTargetPos = TrimTargetForClosedWay(LocalTargetPos, ClosedDir);
					}
				}
				if (CurrentPos<0)
				{
					CurrentPos = 1f+CurrentPos;
					// auto move to next path
					int dir = TargetPath.GetDirectionToPath(CurrentPath);
					if (dir<0)
						CurrentPos = 1f-CurrentPos;
					SetCurrentPath(TargetPath);
					LocalTargetPos = TargetPos;
					if (bClosedWay) 
					{
						LocalTargetPos = TrimTargetForClosedWay(LocalTargetPos, ClosedDir);
					}


				}
				
				// On arrival at a path end, the slider snaps to TargetPos and claims the nearer
				// end point, or the other end if that point is occupied. If it stops mid-path, it
				// is sent to an end of the current path instead.
				if (!bDragging && Mathf.Abs(CurrentPos-LocalTargetPos) < 0.01f) 
				{
					if (Mathf.Abs(LocalTargetPos)< 0.01f || Mathf.Abs(LocalTargetPos-1f)< 0.01f)
					{
						CurrentPos = TargetPos;
						SetCurrentPosition(CurrentPos, CurrentPath.Path);
						// set current point
						if (TargetPos > 0.5f)
						{
							SetCurrentPoint(TargetPath.Point2, TargetPath.Point1, true);
						}
						else
						{
							SetCurrentPoint(TargetPath.Point1, TargetPath.Point2, true);
						}
					}
					else
					{
						var nextPoint = (TargetPath.Point1.Slider==null || TargetPath.Point1.Slider==this) ? TargetPath.Point1 : TargetPath.Point2;
						if (TargetPos > 0.5f )
						{
							if (TargetPath.Point2 == null || TargetPath.Point2==this)
								nextPoint = TargetPath.Point2;
						}

						SetTarget(CurrentPath, nextPoint==TargetPath.Point1 ? 0 : 1);
					}
					return;
				}
				
				SetCurrentPosition(CurrentPos, CurrentPath.Path);
			}
		}
		
		protected override bool Drag_OnDrop(DragableObject obj, DropZone zone) 
		{
			bDragging = false;
			if (TargetPath==null)
				return false;
			
			// Rounds the target to a path end: the nearer end after a path switch or near either
			// end, otherwise the end in the direction of travel, e.g. CurrentPos 0.6 with
			// TargetPos 0.4 goes to 0.
			if (TargetPath!=CurrentPath)
				TargetPos = (int)(TargetPos+0.5f);
			// если перешли в другой путь - закр
			// если в концах пути - закрепить
			else if (TargetPos < 0.2f || TargetPos > 0.8f)
				TargetPos = (int)(TargetPos+0.5f);
			else TargetPos = (TargetPos < CurrentPos ? 0 : 1);
			
			SetTarget(TargetPath, TargetPos);
			if (bClosedWay)
			{
				// On a closed path, a drop whose trimmed target would not reach the free end sends
				// the slider back to that free end.
				if (ClosedDir < 0 && LocalTargetPos < 0.999f || ClosedDir > 0 && LocalTargetPos > 0.001f)
				{
					TargetPath = CurrentPath;
					LocalTargetPos = TargetPos = (ClosedDir < 0 ? 1 : 0);
				}
			}

			UpdatePosition();
			obj.ReturnBackOnce = false;
			
			OnMoveCompleted();
			
			return true;
		}
		
		public override bool IsInTargetPosition ()
		{
			return CurrentPoint == TargetPoint;
		}
		
		protected override void LoadPosition()
		{
			// The saved value is a point name stored under the slider's name; if no SliderPoint
			// under the scene root has that name, no point is claimed.
			if (Profile.IsLocalVarExist(name, SceneName)) {
				string pointName = Profile.LoadLocalVar<string>(name + "", SceneName); 
				SliderPoint[] points = SceneManager.GetSceneRoot(transform).GetComponentsInChildren<SliderPoint>();
				foreach (var item in points) {
					if (item.name == pointName) {
						SetCurrentPoint(item, null, true);
						break;
					}
				}
				
			} 
			else
				SetCurrentPoint(CurrentPoint, null, true);
		}
		protected override void SavePosition()
		{
			Profile.SaveLocalVar<string>(name, CurrentPoint.name, SceneName);
		}
		
	}
}

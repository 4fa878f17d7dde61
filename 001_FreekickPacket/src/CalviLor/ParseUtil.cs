/*
 * Turns packet data into text and raw bytes, and copies goalkeeper, attacker and ball poses
 * between scene objects and kick packets. The vector and quaternion helpers write components
 * joined by ';' and read them back. Print walks a packet by reflection through its static finfo
 * descriptor table, recursing into nested structs and arrays and producing one log line per flat
 * run of fields. The raw helpers marshal a struct to and from a byte array through a pinned
 * buffer. The Serialize/Deserialize pairs record a world position, euler angles and the dominant
 * animation state, and replay them on the receiver turned half a turn about the vertical axis.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using FreekickPacket;
namespace CalviLor
{
	//--------------------------------------------------------------------------
	// ParseUtil
	//--------------------------------------------------------------------------
	public class ParseUtil
	{
		//----------------------------------------------------------------------
		// Constructors
		//----------------------------------------------------------------------
		public ParseUtil()
		{
		}
		
		//---------------------------------------------------------------------- 
		// Methods
		//----------------------------------------------------------------------
		// float형 클래스->string 변환 함수 
		public static string Vector2ToString(System.Object o)
		{ 
			// Null in gives null out; otherwise o must be a vector2 or the cast throws.
			if(null == o)
			return null;
			
			vector2 vs = (vector2)o; 
			return string.Format("{0};{1}", vs._x, vs._y);
		}
		// string-> float 클래스 변환 함수 
		public static vector2 StringToVector2(string s)
		{ 
			// Expects at least two ';'-separated numbers: extra parts are ignored and fewer throw.
			// Parsing uses the current culture, as string.Format does in Vector2ToString. Example:
			// "1.5;2" gives _x 1.5 and _y 2.
			string[] sa = s.Split(';');
			
			return new vector2()
			{
				_x = Convert.ToSingle(sa[0]),
				_y = Convert.ToSingle(sa[1])
			};
		}
		// float형 클래스->string 변환 함수 
		public static string Vector3ToString(System.Object o)
		{ 
			if(null == o)
			return null;
			
			vector3 vs = (vector3)o; 
			return string.Format("{0};{1};{2}", vs._x, vs._y, vs._z);
		}
		// string-> float 클래스 변환 함수 
		public static vector3 StringToVector3(string s)
		{ 
			// Same format as StringToVector2 with a third part for _z, e.g. "0;1;2".
			string[] sa = s.Split(';');
			
			return new vector3()
			{
				_x = Convert.ToSingle(sa[0]),
				_y = Convert.ToSingle(sa[1]),
				_z = Convert.ToSingle(sa[2])
			};
		}
		// float형 클래스->string 변환 함수 
		public static string QuaternionToString(System.Object o)
		{ 
			if(null == o)
			return null;
			
			quaternion vs = (quaternion)o; 
			return string.Format("{0};{1};{2};{3}", vs._x, vs._y, vs._z, vs._w);
		}
		// string-> float 클래스 변환 함수 
		public static quaternion StringToQuaternion(string s)
		{ 
			// Reads four parts in the x;y;z;w order that QuaternionToString writes.
			string[] sa = s.Split(';');
			
			return new quaternion()
			{
				_x = Convert.ToSingle(sa[0]),
				_y = Convert.ToSingle(sa[1]),
				_z = Convert.ToSingle(sa[2]),
				_w = Convert.ToSingle(sa[3])
			};
		}
		
		
		/// <summary>
		/// Appends one array element to the pending line as name[index](value). The element types
		/// mirror the scalar cases of Print, and a type not listed here adds nothing.
		/// </summary>
		static void printPrimitiveArray(System.Object obj, field_info fi, int num, List<string> compositionLine)
		{
			switch(fi._array_data_type)
			{
			case data_type.TYPE_SINT8:
			case data_type.TYPE_SINT16:
			case data_type.TYPE_SINT32:
			case data_type.TYPE_SINT64:
			case data_type.TYPE_UINT8:
			case data_type.TYPE_UINT16:
			case data_type.TYPE_UINT32:
			case data_type.TYPE_UINT64:
				compositionLine.Add(string.Format("{0}[{1}]({2})", fi._field.Name, num, obj));
				break;
				
			case data_type.TYPE_SINGLE:
			case data_type.TYPE_DOUBLE:
			case data_type.TYPE_STR8:
			case data_type.TYPE_STR16:
			case data_type.TYPE_WSTR8:
			case data_type.TYPE_WSTR16:
				compositionLine.Add(string.Format("{0}[{1}]({2})", fi._field.Name, num, obj));
				break;
				
			// Vector and quaternion elements are written component by component with ';' as in the
			// ToString helpers, e.g. pos[2](1;0;3).
			case data_type.TYPE_VECTOR2:
				vector2 vec2 = (vector2)obj;
				compositionLine.Add(string.Format("{0}[{1}]({2};{3})", fi._field.Name, num, vec2._x, vec2._y));
				break;
			case data_type.TYPE_VECTOR3:
				vector3 vec3 = (vector3)obj;
				compositionLine.Add(string.Format("{0}[{1}]({2};{3};{4})", fi._field.Name, num, vec3._x, vec3._y,  vec3._z));
				break;
			case data_type.TYPE_QUATERNION:
				quaternion quat4 = (quaternion)obj;
				compositionLine.Add(string.Format("{0}[{1}]({2};{3};{4};{5})", fi._field.Name, num, quat4._x, quat4._y,  quat4._z, quat4._w));
				break;
			}
			
		}
		/// <summary>
		/// completedLine receives finished lines, and compositionLine collects name(value) items
		/// for the current flat run of fields. That run is flushed as one joined line whenever a
		/// struct or array starts, so nested output keeps field order. Example: fields a=1, b=2 and
		/// then struct s holding c=3 produce "a(1), b(2)" followed by "s{ c(3) }".
		/// </summary>
		public static void Print(System.Object data, List<string> completedLine, List<string> compositionLine)
		{
			Type t = data.GetType();
			
			// Every printable type must expose a static field named finfo holding its field_info
			// table, read as a static through GetValue(null). A missing field throws here, outside
			// the per-field try.
			FieldInfo f = t.GetField("finfo");
			field_info[] finfos = (field_info[])f.GetValue(null);
			
			foreach(field_info fi in finfos)
			{
				try
				{
					System.Object obj = fi._field.GetValue(data);
					switch(fi._data_type)
					{
					case data_type.TYPE_SINT8:
					case data_type.TYPE_SINT16:
					case data_type.TYPE_SINT32:
					case data_type.TYPE_SINT64:
					case data_type.TYPE_UINT8:
					case data_type.TYPE_UINT16:
					case data_type.TYPE_UINT32:
					case data_type.TYPE_UINT64:
						// When _ref_type is set, the integer is shown by its enum member name
						// instead of its number.
						if(null == fi._ref_type)
						compositionLine.Add(string.Format("{0}({1})", fi._field.Name, obj));
						else
						compositionLine.Add(string.Format("{0}({1})", fi._field.Name,  Enum.GetName(fi._ref_type, obj) ));
						break;
						
					case data_type.TYPE_SINGLE:
					case data_type.TYPE_DOUBLE:
					case data_type.TYPE_STR8:
					case data_type.TYPE_STR16:
					case data_type.TYPE_WSTR8:
					case data_type.TYPE_WSTR16:
						compositionLine.Add(string.Format("{0}({1})", fi._field.Name, obj));
						break;
						
					case data_type.TYPE_VECTOR2:
						vector2 vec = (vector2)obj;
						compositionLine.Add(string.Format("{0}({1};{2})", fi._field.Name, vec._x, vec._y));
						break;
						
					case data_type.TYPE_VECTOR3:
						vector3 vec3 = (vector3)obj;
						compositionLine.Add(string.Format("{0}({1};{2};{3})", fi._field.Name, vec3._x, vec3._y, vec3._z));
						break;
						
					case data_type.TYPE_QUATERNION:
						quaternion quat4 = (quaternion)obj;
						compositionLine.Add(string.Format("{0}({1};{2};{3};{4})", fi._field.Name, quat4._x, quat4._y, quat4._z, quat4._w));
						break;
					case data_type.TYPE_STRUCT:
						// Pending fields are flushed before recursing so they do not end up inside
						// the nested struct's braces.
						if(0 < compositionLine.Count)
						{
							completedLine.Add(string.Join(", ", compositionLine.ToArray()));
							compositionLine.Clear();
						}
						
						Print(obj, completedLine, compositionLine);
						
						// The nested struct's trailing fields are wrapped as name{ ... }. If
						// nothing is left pending, for example because the struct ended with an
						// array, no wrapper line is added.
						if(0 < compositionLine.Count)
						{
							completedLine.Add(string.Format("{0}{{ {1} }}",fi._field.Name , string.Join(", ", compositionLine.ToArray())));
							compositionLine.Clear();
						}
						break;
					case data_type.TYPE_SARRAY:
					case data_type.TYPE_DARRAY:
						if(0 < compositionLine.Count)
						{
							completedLine.Add(string.Join(", ", compositionLine.ToArray()));
							compositionLine.Clear();
						}
						
						int i = 0;
						// Each struct element gets its own name[i]{ ... } line. Primitive elements
						// are gathered and joined into one line for the whole array, e.g.
						// ids[0](7), ids[1](9).
						if(data_type.TYPE_STRUCT == fi._array_data_type)
						{
							foreach(System.Object data2 in (IEnumerable)obj)
							{
								Print(data2, completedLine, compositionLine);
								
								if(0 < compositionLine.Count)
								{
									completedLine.Add(string.Format("{0}[{1}]{{ {2} }}",fi._field.Name , i, string.Join(", ", compositionLine.ToArray())));
									compositionLine.Clear();
								}
								
								i++;
							}
						}
						else
						{
							foreach(System.Object data2 in (IEnumerable)obj)
							{
								printPrimitiveArray(data2, fi, i, compositionLine);
								i++;
							}
							
							// For an empty primitive array this adds an empty line, because the
							// pending list was already flushed above.
							completedLine.Add(string.Join(", ", compositionLine.ToArray()));
							compositionLine.Clear();
						}
						break;
					}
				}catch(Exception ex)
				{
					// A failing field is logged as a line naming the type and field, and the loop
					// moves on to the next field. Any items pending at that level are discarded
					// with the clear.
					completedLine.Add(string.Format("print failed : {0}:{1}, ex:{2}", t.Name, fi._field.Name, ex.Message.Trim()));
					compositionLine.Clear();
				}
				
			}
		}
		/// <summary>
		/// Entry point that starts from empty buffers and returns the finished lines for one
		/// object.
		/// </summary>
		public static List<string> Print(System.Object data)
		{
			List<string> tmpList = new List<string>();
			List<string> completedLine = new List<string>();
			
			Print(data, completedLine, tmpList);
			
			// 루트인데 자식이 있다?
			if(0 < tmpList.Count)
			{
				completedLine.Add(string.Join(", ", tmpList.ToArray()));
				tmpList.Clear();
			}
			return completedLine;
		}
		
		// ==================================================================================================
		//
		// pure data 계열 함수
		//
		// ==================================================================================================
		public static System.Object RawDeserializeEx(Byte[] rawdatas, Type anytype)
		{
			// Returns null when the buffer is shorter than the marshaled size of the type; bytes
			// past that size are ignored.
			int rawsize = Marshal.SizeOf(anytype);
			if(rawsize > rawdatas.Length)
			return null;
			
			// Pinning keeps the garbage collector from moving the array while its address is used,
			// and the handle is freed right after the copy.
			GCHandle handle = GCHandle.Alloc(rawdatas, GCHandleType.Pinned);
			IntPtr buffer = handle.AddrOfPinnedObject();
			System.Object retobj = Marshal.PtrToStructure(buffer, anytype);
			
			handle.Free();
			
			return retobj;
		}
		
		/// <summary>
		/// Allocates exactly Marshal.SizeOf bytes and copies the object's marshaled layout into
		/// them. False tells StructureToPtr that the new buffer holds nothing to free.
		/// </summary>
		public static Byte[] RawSerializeEx(System.Object anything)
		{
			int rawSize = Marshal.SizeOf(anything);
			Byte[] rawDatas = new Byte[rawSize];
			
			GCHandle handle = GCHandle.Alloc(rawDatas, GCHandleType.Pinned);
			IntPtr buffer = handle.AddrOfPinnedObject();
			Marshal.StructureToPtr(anything, buffer, false);
			
			handle.Free();
			
			return rawDatas;
		}
		
		/// <summary>
		/// Records the goalkeeper's world position and euler angles, then the index and time of its
		/// strongest animation state, then the ball position. A null gk leaves the goalkeeper
		/// fields untouched.
		/// </summary>
		public static void SerializeGkAndBall(BroadcastKick data, GameObject gk, GameObject ball)
		{
			if(null != gk)
			{
				Transform gk_tr = gk.transform;
				data._gk_pos = new vector3(gk_tr.position.x, gk_tr.position.y, gk_tr.position.z);
				data._gk_euler_angle = new vector3(gk_tr.eulerAngles.x, gk_tr.eulerAngles.y, gk_tr.eulerAngles.z);
				
				//<<--------------------------
				// Animation
				//-------------------------->>
				Animation gk_anim = gk.GetComponent<Animation>();
				// Returning here also skips recording the ball position.
				if(null == gk_anim)
				{
					Debug.LogError("골키퍼의 Animation을 찾을 수 없습니다.");
					return;
				}
				
				// Because the test is a strict >, ties keep the earlier state, and if every weight
				// is 0 the index and time stay 0. Example: weights 0.2, 0.8, 0.8 give index 1.
				float max_weight = 0;
				int max_ani_index = 0;
				float max_ani_time = 0.0f;
				int ani_index = 0;
				
				foreach(AnimationState anim in gk_anim)
				{
					if(anim.weight > max_weight)
					{
						max_weight = anim.weight;
						max_ani_index = ani_index;
						max_ani_time = anim.time;
					}
					
					ani_index++;
				}
				// The index is the state's enumeration position, so both ends must enumerate the
				// same clips in the same order.
				data._gk_ani_index = (byte)max_ani_index;
				data._gk_ani_time = max_ani_time;
			}
			
			
			
			if(null != ball)
			{
				data._ball_pos = new vector3(ball.transform.position.x, ball.transform.position.y, ball.transform.position.z);
			}
		}
		
		public static void DeserializeGkAndBall(BroadcastKick data, GameObject gk, GameObject ball)
		{
			if(null != gk)
			{
				// An all-zero position is read as no goalkeeper, so the object is hidden instead
				// of placed.
				if(data._gk_pos._x == 0 && data._gk_pos._y == 0 && data._gk_pos._z ==0)
				{
					gk.SetActiveRecursively(false);
				}
				else
				{
					
					gk.SetActiveRecursively(true);
					
					Transform gk_tr = gk.transform;
					// Negating x and z and adding 180 to the yaw turns the sender's pose half a
					// turn about the vertical axis, so the receiver sees it from the opposite end.
					// Example: (3, 0, 10) facing 0 becomes (-3, 0, -10) facing 180.
					gk_tr.position = new Vector3(-data._gk_pos._x, data._gk_pos._y, -data._gk_pos._z);
					gk_tr.eulerAngles = new Vector3(data._gk_euler_angle._x, data._gk_euler_angle._y+180.0f, data._gk_euler_angle._z);
					
					//<<--------------------------
					// Animation
					//-------------------------->>
					Animation gk_anim = gk.GetComponent<Animation>();
					if(null == gk_anim)
					{
						Debug.LogError("골키퍼의 Animation을 찾을 수 없습니다.");
						return;
					}
					
					// Only the state at the sent index is enabled, at full weight and at the sent
					// time. Speed 0 freezes it there, and Sample applies the pose at once instead
					// of at the next animation update.
					int ani_index = 0;
					foreach(AnimationState anim in gk_anim)
					{
						if(ani_index == data._gk_ani_index)
						{
							anim.enabled = true;
							anim.weight = 1.0f;
							anim.time = data._gk_ani_time;
							anim.speed = 0.0f;
						}
						else
						{
							anim.enabled = false;
							anim.weight = 0.0f;
						}
						
						ani_index++;
					}
					gk_anim.Sample();
				}
			}
			
			if(null != ball)
			{
				// The ball is turned the same way as the goalkeeper.
				ball.transform.position = new Vector3(-data._ball_pos._x, data._ball_pos._y, -data._ball_pos._z);
			}
		}
		
		/// <summary>
		/// Attacker counterpart of SerializeGkAndBall. data is passed by ref so the writes reach
		/// the caller's variable even when it is a value type.
		/// </summary>
		public static void SerializeAttakerAndBallAndCamera(ref BroadcastAttackerShoot data, GameObject at, GameObject ball, GameObject camera)
		{
			if(null != at)
			{
				Transform at_tr = at.transform;
				data._at_pos = new vector3(at_tr.position.x, at_tr.position.y, at_tr.position.z);
				data._at_euler_angle = new vector3(at_tr.eulerAngles.x, at_tr.eulerAngles.y, at_tr.eulerAngles.z);
				
				//<<--------------------------
				// Animation
				//-------------------------->>
				Animation at_anim = at.GetComponent<Animation>();
				if(null == at_anim)
				{
					Debug.LogError("공격수의 Animation을 찾을 수 없습니다.");
					return;
				}
				
				float max_weight = 0;
				int max_ani_index = 0;
				float max_ani_time = 0.0f;
				int ani_index = 0;
				
				foreach(AnimationState anim in at_anim)
				{
					if(anim.weight > max_weight)
					{
						max_weight = anim.weight;
						max_ani_index = ani_index;
						max_ani_time = anim.time;
					}
					
					ani_index++;
				}
				data._at_ani_index = (byte)max_ani_index;
				data._at_ani_time = max_ani_time;
			}
			
			
			
			if(null != ball)
			{
				data._ball_pos = new vector3(ball.transform.position.x, ball.transform.position.y, ball.transform.position.z);
			}
		}
		
		public static void DeserializeAttakerAndBallAndCamera(ref BroadcastAttackerShoot data, GameObject at, GameObject ball, GameObject camera)
		{
			// Attacker
			if(null != at)
			{
				// Unlike the goalkeeper there is no all-zero check, so a given attacker is always
				// shown.
				at.SetActiveRecursively(true);
				Transform at_tr = at.transform;
				at_tr.position = new Vector3(-data._at_pos._x, data._at_pos._y, -data._at_pos._z);
				at_tr.eulerAngles = new Vector3(data._at_euler_angle._x, data._at_euler_angle._y+180, data._at_euler_angle._z);
				
				//<<--------------------------
				// Animation
				//-------------------------->>
				Animation at_anim = at.GetComponent<Animation>();
				if(null == at_anim)
				{
					Debug.LogError("공격수의 Animation을 찾을 수 없습니다.");
					return;
				}
				
				int ani_index = 0;
				foreach(AnimationState anim in at_anim)
				{
					if(ani_index == data._at_ani_index)
					{
						anim.enabled = true;
						anim.weight = 1.0f;
						anim.time = data._at_ani_time;
						anim.speed = 0.0f;
					}
					else
					{
						anim.enabled = false;
						anim.weight = 0.0f;
					}
					
					ani_index++;
				}
				at_anim.Sample();
			}
			
			// Ball
			if(null != ball)
			{
				ball.transform.position = new Vector3(-data._ball_pos._x, data._ball_pos._y, -data._ball_pos._z);
			}
			
			// Camera
			if(null != camera && null != at)
			{
				// The camera moves by the world position of the attacker's Bip001 child added to
				// its own current position, so each call shifts it again. This step runs after the
				// attacker is placed and posed, so that position is already current.
				Transform camera_tr = camera.transform;
				Transform at_tr = at.transform;
				camera_tr.position = camera_tr.position + at_tr.FindChild("Bip001").position;
			}
		}
	}
}

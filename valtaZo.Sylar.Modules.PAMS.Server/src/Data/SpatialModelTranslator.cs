/*
 * Converts spatial models, and the shapes nested inside them, between the DTO, entity and protocol
 * buffer forms. A model holds a footprint of 2D vertices and a geometry of extruded components.
 * Each component holds extrusion lines that join two 3D vertices. The overloaded ToBuf and
 * ToEntity methods walk this tree one level at a time. The entity keeps the data-access shape
 * types, so only the buffer direction converts them.
 */
using System.Linq;
using BUF = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using valtaZo.PAMS.DataAccess;
using Google.Protobuf.WellKnownTypes;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
	public static class SpatialModelTranslator
	{
		public static SpatialModel ToEntity(valtaZo.PAMS.DataAccess.SpatialModel dto)
		{
			SpatialModel ent = new SpatialModel
			{
				Footprint = dto.Footprint,
				Geometry = dto.Geometry,
			};

			// Footprint and Geometry are assigned without conversion, because the entity uses the
			// same data-access types as the DTO.
			ListEntityBaseTranslator.ToEntity(dto, ent);

			return ent;
		}

		public static BUF.SpatialModel ToBuf(SpatialModel ent)
		{
			// A null Footprint or Geometry stays null in the message. Name and Code fall back to
			// empty strings because Google.Protobuf string setters reject null.
			return new ProtocolBuffers.SpatialModel
			{
				Id = ent.Id,
				UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
				IsEnabled = ent.IsEnabled,
				Name = ent.Name ?? string.Empty,
				Code = ent.Code ?? string.Empty,

				Footprint = ent.Footprint != null ? ToBuf(ent.Footprint) : null,
				Geometry = ent.Geometry != null ? ToBuf(ent.Geometry) : null
			};
		}

		public static BUF.Footprint ToBuf(valtaZo.PAMS.DataAccess.Footprint dto)
		{
			var buf = new BUF.Footprint();

			// Vertices are appended in their original order, so the polygon keeps its vertex
			// sequence in the message.
			foreach (valtaZo.PAMS.DataAccess.Vertex2d vertex in dto.Vertices)
			{
				buf.Vertices.Add(ToBuf(vertex));
			}

			return buf;
		}

		public static BUF.Vertex2d ToBuf(valtaZo.PAMS.DataAccess.Vertex2d vertex)
		{
			return new ProtocolBuffers.Vertex2d
			{
				X = vertex.X,
				Y = vertex.Y,
			};
		}

		public static BUF.Geometry ToBuf(valtaZo.PAMS.DataAccess.Geometry dto)
		{
			// Repeated protobuf fields have no setter, so the collection initializer adds each
			// converted component to the existing list.
			return new ProtocolBuffers.Geometry
			{
				Components = { dto.Components.Select(o => ToBuf(o)) }
			};
		}

		public static BUF.ExtrudedComponent ToBuf(valtaZo.PAMS.DataAccess.ExtrudedComponent dto)
		{
			// The component name falls back to an empty string for the protobuf setter. The
			// extrusion lines are added to the repeated field in order.
			return new ProtocolBuffers.ExtrudedComponent
			{
				Id = dto.Id,
				Name = dto.Name ?? string.Empty,
				ExtrusionLines = { dto.ExtrusionLines.Select(o => ToBuf(o)) }
			};
		}

		public static BUF.ExtrusionLine ToBuf(valtaZo.PAMS.DataAccess.ExtrusionLine dto)
		{
			// Each endpoint is converted with the Vertex3d overload.
			return new ProtocolBuffers.ExtrusionLine
			{
				V1 = ToBuf(dto.V1),
				V2 = ToBuf(dto.V2),
			};
		}

		public static BUF.Vertex3d ToBuf(valtaZo.PAMS.DataAccess.Vertex3d dto)
		{
			return new ProtocolBuffers.Vertex3d()
			{
				X = dto.X,
				Y = dto.Y,
				Z = dto.Z,
			};
		}

		public static SpatialModel ToEntity(ProtocolBuffers.SpatialModel buf)
		{
			// A null Name or Code becomes an empty string. IsChanged is false, so a model decoded
			// from a message starts out unmodified.
			return new SpatialModel
			{
				Id = buf.Id,
				UtcLastModified = buf.UtcLastModified.ToDateTime(),
				IsEnabled = buf.IsEnabled,
				Name = buf.Name != null ? buf.Name : string.Empty,
				Code = buf.Code != null ? buf.Code : string.Empty,

				Footprint = buf.Footprint != null ? ToEntity(buf.Footprint) : null,
				Geometry = buf.Geometry != null ? ToEntity(buf.Geometry) : null,

				IsChanged = false,
			};
		}

		private static valtaZo.PAMS.DataAccess.Footprint ToEntity(BUF.Footprint buf)
		{
			// ToArray turns the repeated field into an array, so the entity holds a finished list
			// and not a lazy query over the message.
			return new valtaZo.PAMS.DataAccess.Footprint
			{
				Vertices = buf.Vertices.Select(o => ToEntity(o)).ToArray(),
			};
		}

		private static valtaZo.PAMS.DataAccess.Vertex2d ToEntity(BUF.Vertex2d vertex)
		{
			return new valtaZo.PAMS.DataAccess.Vertex2d()
			{
				X = vertex.X,
				Y = vertex.Y,
			};
		}

		private static valtaZo.PAMS.DataAccess.Geometry ToEntity(BUF.Geometry buf)
		{
			// Each component is converted with the ExtrudedComponent overload and stored as an
			// array, in the message's order.
			return new valtaZo.PAMS.DataAccess.Geometry
			{
				Components = buf.Components.Select(o => ToEntity(o)).ToArray(),
			};
		}

		private static valtaZo.PAMS.DataAccess.ExtrudedComponent ToEntity(BUF.ExtrudedComponent buf)
		{
			return new valtaZo.PAMS.DataAccess.ExtrudedComponent
			{
				Id = buf.Id,
				Name = buf.Name,
				ExtrusionLines = buf.ExtrusionLines.Select(o => ToEntity(o)).ToArray()
			};
		}

		private static valtaZo.PAMS.DataAccess.ExtrusionLine ToEntity(BUF.ExtrusionLine buf)
		{
			return new valtaZo.PAMS.DataAccess.ExtrusionLine()
			{
				V1 = ToEntity(buf.V1),
				V2 = ToEntity(buf.V2),
			};
		}

		private static valtaZo.PAMS.DataAccess.Vertex3d ToEntity(BUF.Vertex3d buf)
		{
			return new valtaZo.PAMS.DataAccess.Vertex3d()
			{
				X = buf.X,
				Y = buf.Y,
				Z = buf.Z,
			};
		}
	}
}

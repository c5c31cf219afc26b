/*
 * Builds the command payloads that add, change or delete filters (general, motion, resize, volume
 * and volume fades) on a clip's track. Each class pairs serializable members with a static
 * ToCommandObject. That method copies fields from an AddFilterContent, and for add commands
 * sometimes an AddClipContent, into a new payload instance. It wraps the payload under a
 * MovieCommand in a fresh CommandModel and returns it. Add builders return the model with no
 * action when their raw model reports IsNotFound. The volume builders force the "mlt_service"
 * property to "volume".
 */
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    /// <summary>
    /// Payload for adding a filter to a clip. Each DataMember without an explicit Name is
    /// serialized under its member name, so renaming a member changes the serialized key.
    /// </summary>
    [DataContract]
    public class MediaFilterAdd
    {
        /// <summary>
        /// No ToCommandObject in these classes ever assigns Index, so every payload they build is
        /// serialized with -1.
        /// </summary>
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public Dictionary<object, object> Property { set; get; }

        [DataMember]
        public string ClipID { set; get; }

        [DataMember]
        public string ID { set; get; }

        [DataMember]
        public string In { set; get; }

        [DataMember]
        public string Out { set; get; }

        [DataMember]
        public string Title { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        /// <summary>
        /// Action is a public field, not a property, but DataMember still serializes it. It is
        /// fixed to MltFilterAdd, alongside the MovieCommand.MediaFilterAdd tag that the builder
        /// puts on the wrapping JsonActionBase.
        /// </summary>
        [DataMember]
        public string Action = BatchCommandType.MltFilterAdd.ToString();

        /// <summary>
        /// Returns a CommandModel holding a single MediaFilterAdd action, or holding none if the
        /// filter's raw model was not found.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            // Only the filter's raw model is checked here, so a missing filter yields an empty
            // command instead of a payload with unresolved fields.
            if (filterContent.RawModel.IsNotFound)
            {
                return cmd;
            }

            // Overwrites the caller's filterContent span with the clip's span, so the filter
            // covers exactly the clip. This change stays on the passed object after the call
            // returns.
            filterContent.In = clipContent.In;
            filterContent.Out = clipContent.Out;

            // A new dictionary is created so the payload does not share the filterContent.Property
            // instance. Keys added to the payload later therefore never reach the source.
            MediaFilterAdd obj = new MediaFilterAdd
            {
                Property = new Dictionary<object, object>(),

                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID,
            };

            // The copy is shallow: values are copied as references. If filterContent.Property is
            // null, this foreach throws a NullReferenceException before any action is added.
            foreach (var item in filterContent.Property)
            {
                obj.Property[item.Key] = item.Value;
            }

            cmd.Add(new JsonActionBase(MovieCommand.MediaFilterAdd, obj));
            return cmd;
        }
    }

    /// <summary>
    /// Payload for removing a filter from a track, identified by the filter's ID and its TrackID.
    /// </summary>
    [DataContract]
    public class MediaFilterDelete
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public string FilterID { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        /// <summary>
        /// Constant sent with every delete payload; no builder in this code overwrites it.
        /// </summary>
        [DataMember]
        public string Type = "2";

        /// <summary>
        /// The private setter means only the initializer assigns Action, so code outside the class
        /// cannot change which operation the payload names.
        /// </summary>
        [DataMember]
        public string Action { private set; get; } = BatchCommandType.MltFilterDelete.ToString();

        /// <summary>
        /// Has no IsNotFound check, so a delete action is always added, even for a filter whose raw
        /// model was not found.
        /// </summary>
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            MediaFilterDelete obj = new MediaFilterDelete
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID
            };

            cmd.Add(new JsonActionBase(MovieCommand.MediaFilterDelete, obj));

            return cmd;
        }
    }

    /// <summary>
    /// Carries the same members and Action value as MediaFilterAdd, so a motion filter is
    /// serialized exactly like a general filter.
    /// </summary>
    [DataContract]
    public class MediaMotionAdd
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public Dictionary<object, object> Property { set; get; }

        [DataMember]
        public string ClipID { set; get; }

        [DataMember]
        public string ID { set; get; }

        [DataMember]
        public string In { set; get; }

        [DataMember]
        public string Out { set; get; }

        [DataMember]
        public string Title { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        [DataMember]
        public string Action = BatchCommandType.MltFilterAdd.ToString();

        /// <summary>
        /// Follows the same steps as MediaFilterAdd.ToCommandObject, including the early return on
        /// a missing filter model and the overwrite of filterContent.In/Out with the clip's span.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            if (filterContent.RawModel.IsNotFound)
            {
                return cmd;
            }

            filterContent.In = clipContent.In;
            filterContent.Out = clipContent.Out;

            MediaMotionAdd obj = new MediaMotionAdd
            {
                Property = new Dictionary<object, object>(),

                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID,
            };

            foreach (var item in filterContent.Property)
            {
                obj.Property[item.Key] = item.Value;
            }


            // Tagged MediaFilterAdd, so the receiver gets motion effects as ordinary filter
            // additions.
            cmd.Add(new JsonActionBase(MovieCommand.MediaFilterAdd, obj));
            return cmd;
        }
    }

    [DataContract]
    public class MediaMotionDelete
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public string FilterID { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        [DataMember]
        public string Type = "2";

        [DataMember]
        public string Action { private set; get; } = BatchCommandType.MltFilterDelete.ToString();

        /// <summary>
        /// Builds a payload with only FilterID and TrackID from filterContent, and always adds the
        /// delete action.
        /// </summary>
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            MediaMotionDelete obj = new MediaMotionDelete
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID
            };

            cmd.Add(new JsonActionBase(MovieCommand.MediaFilterDelete, obj));

            return cmd;
        }
    }

    /// <summary>
    /// Payload for changing an existing resize filter. It has no In/Out members, so the filter's
    /// time span is not sent.
    /// </summary>
    [DataContract]
    public class MediaResizeAlter
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public Dictionary<object, object> Property { set; get; }

        [DataMember]
        public string ClipID { set; get; }

        [DataMember]
        public string ID { set; get; }

        [DataMember]
        public string Title { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        /// <summary>
        /// Defaults to the resize clip type. The builder below also writes the same value into
        /// Property under "clipType", so the type appears in both places.
        /// </summary>
        [DataMember]
        public string ClipType { set; get; } = ClipContentType.resize.ToString();

        [DataMember]
        public string Action = BatchCommandType.MltFilterAltert.ToString();

        /// <summary>
        /// Has no IsNotFound check and touches no clip span. It only copies identity, title and
        /// properties from filterContent.
        /// </summary>
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            MediaResizeAlter obj = new MediaResizeAlter
            {
                Property = new Dictionary<object, object>(),

                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID,
            };

            foreach (var item in filterContent.Property)
            {
                obj.Property[item.Key] = item.Value;
            }

            // Set after the copy loop, so it overrides any "clipType" that filterContent.Property
            // carried. For example, a source value of "crop" ends up as the resize type.
            obj.Property["clipType"] = ClipContentType.resize.ToString();

            // Uses the MediaFilterAltert command, matching the MltFilterAltert Action value of
            // this payload.
            cmd.Add(new JsonActionBase(MovieCommand.MediaFilterAltert, obj));
            return cmd;
        }
    }

    public class MediaResizeDelete
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public string FilterID { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        [DataMember]
        public string Type = "2";

        [DataMember]
        public string Action { private set; get; } = BatchCommandType.MltFilterDelete.ToString();

        /// <summary>
        /// Always adds a MediaFilterDelete action carrying only FilterID and TrackID from
        /// filterContent.
        /// </summary>
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            MediaResizeDelete obj = new MediaResizeDelete
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID
            };

            cmd.Add(new JsonActionBase(MovieCommand.MediaFilterDelete, obj));

            return cmd;
        }
    }

    /// <summary>
    /// Payload for adding a volume filter to a clip.
    /// </summary>
    [DataContract]
    public class VolumeAdd
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public Dictionary<object, object> Property { set; get; }

        [DataMember]
        public string ClipID { set; get; }

        [DataMember]
        public string ID { set; get; }

        [DataMember]
        public string In { set; get; }

        [DataMember]
        public string Out { set; get; }

        [DataMember]
        public string Title { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        [DataMember]
        public string Action = BatchCommandType.MltFilterAdd.ToString();

        /// <summary>
        /// Unlike the filter and motion adds, the guard checks the clip's raw model. In and Out
        /// come from filterContent itself, so the clip span is neither copied nor written back.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            if (clipContent.RawModel.IsNotFound)
            {
                return cmd;
            }

            // Title is the fixed string "volume" rather than filterContent.Title, so a
            // caller-supplied title is not sent.
            VolumeAdd obj = new VolumeAdd
            {
                Property = new Dictionary<object, object>(),

                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                Title = "volume",
                TrackID = filterContent.TrackID
            };

            foreach (var item in filterContent.Property)
            {
                obj.Property[item.Key] = item.Value;
            }

            // Written after the copy, so it always wins. If filterContent.Property held
            // "mlt_service" set to "gain", the payload still sends "volume", while the other
            // copied keys such as a level value pass through unchanged.
            obj.Property["mlt_service"] = "volume";

            cmd.Add(new JsonActionBase(MovieCommand.MediaFilterAdd, obj));
            return cmd;
        }
    }

    [DataContract]
    public class VolumeDelete
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public string FilterID { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        [DataMember]
        public string Type = "2";

        [DataMember]
        public string Action { private set; get; } = BatchCommandType.MltFilterDelete.ToString();

        /// <summary>
        /// Always adds a delete action for filterContent.ID on filterContent.TrackID, whatever the
        /// clip's state.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            VolumeDelete obj = new VolumeDelete
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID
            };

            // Uses the CommandModel.Add overload that takes the command and payload directly,
            // instead of a JsonActionBase built here.
            cmd.Add(MovieCommand.MediaFilterDelete, obj);

            return cmd;
        }
    }

    [DataContract]
    public class VolumeFadeInAdd
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public Dictionary<object, object> Property { set; get; }

        [DataMember]
        public string ClipID { set; get; }

        [DataMember]
        public string ID { set; get; }

        [DataMember]
        public string In { set; get; }

        [DataMember]
        public string Out { set; get; }

        [DataMember]
        public string Title { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        [DataMember]
        public string Action = BatchCommandType.MltFilterAdd.ToString();

        /// <summary>
        /// Same flow as VolumeAdd.ToCommandObject: an empty command if the clip's raw model is
        /// missing, otherwise a payload built from filterContent's own span.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            if (clipContent.RawModel.IsNotFound)
            {
                return cmd;
            }

            // The title "volumefadein" is what sets this payload apart from a plain volume add.
            // Both send the same Action and command tag, and both force the same service.
            VolumeFadeInAdd obj = new VolumeFadeInAdd
            {
                Property = new Dictionary<object, object>(),

                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                Title = "volumefadein",
                TrackID = filterContent.TrackID
            };

            foreach (var item in filterContent.Property)
            {
                obj.Property[item.Key] = item.Value;
            }

            // The fade still runs on the "volume" service. Any fade parameters must arrive through
            // the copied filterContent.Property entries, since none are added here.
            obj.Property["mlt_service"] = "volume";

            cmd.Add(new JsonActionBase(MovieCommand.MediaFilterAdd, obj));
            return cmd;
        }
    }

    public class VolumeFadeInDelete
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public string FilterID { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        [DataMember]
        public string Type = "2";

        [DataMember]
        public string Action { private set; get; } = BatchCommandType.MltFilterDelete.ToString();

        /// <summary>
        /// Builds the same FilterID and TrackID delete as VolumeDelete, and also adds it through
        /// the Add overload that takes the command and payload.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            VolumeFadeInDelete obj = new VolumeFadeInDelete
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID
            };

            cmd.Add(MovieCommand.MediaFilterDelete, obj);

            return cmd;
        }
    }

    [DataContract]
    public class VolumeFadeOutAdd
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public Dictionary<object, object> Property { set; get; }

        [DataMember]
        public string ClipID { set; get; }

        [DataMember]
        public string ID { set; get; }

        [DataMember]
        public string In { set; get; }

        [DataMember]
        public string Out { set; get; }

        [DataMember]
        public string Title { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        [DataMember]
        public string Action = BatchCommandType.MltFilterAdd.ToString();


        /// <summary>
        /// Returns an empty command if the clip's raw model is missing. Otherwise it builds a
        /// payload titled "volumefadeout" with filterContent's own In and Out.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            if (clipContent.RawModel.IsNotFound)
            {
                return cmd;
            }

            VolumeFadeInAdd obj = new VolumeFadeInAdd
            {
                Property = new Dictionary<object, object>(),

                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                Title = "volumefadeout",
                TrackID = filterContent.TrackID
            };

            foreach (var item in filterContent.Property)
            {
                obj.Property[item.Key] = item.Value;
            }

            // As with the other volume builders, this overrides any "mlt_service" copied from
            // filterContent.Property.
            obj.Property["mlt_service"] = "volume";

            // Tagged MediaFilterAdd like every add builder in this code, so the fade direction
            // travels only in the title and properties.
            cmd.Add(new JsonActionBase(MovieCommand.MediaFilterAdd, obj));
            return cmd;
        }
    }

    public class VolumeFadeOutDelete
    {
        [DataMember]
        public int Index { set; get; } = -1;

        [DataMember]
        public string FilterID { set; get; }

        [DataMember]
        public string TrackID { set; get; }

        [DataMember]
        public string Type = "2";

        [DataMember]
        public string Action { private set; get; } = BatchCommandType.MltFilterDelete.ToString();

        /// <summary>
        /// Always adds a delete for filterContent.ID on filterContent.TrackID, wrapped in a
        /// JsonActionBase like the filter and motion deletes.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmd = new CommandModel();
            VolumeFadeOutDelete obj = new VolumeFadeOutDelete
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID
            };

            cmd.Add(new JsonActionBase(MovieCommand.MediaFilterDelete, obj));

            return cmd;
        }
    }

}

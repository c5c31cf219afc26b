using System;
using System.Collections.Generic;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.KeyFrameModel;
using MovieMaker.Models.PropertyEffects;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media
{
    /// <summary>
    /// Plain input model for placing one media clip on a track; fields are public and carry no
    /// validation, so ranges such as In before Out are not enforced here.
    /// </summary>
    public class AddMediaEntity
    {
        #region Basic Information
        public string Id;
        public string Type;
        /// <summary>
        /// Auto-property unlike its neighbours, so serializers and binders that only see properties
        /// will pick this one up but not the plain fields.
        /// </summary>
        public int SourceSpeedTotalFrames { get; set; }
        public int BeginTime;
        /// <summary>
        /// In and Out are nullable, so null means "no trim point set" and must be distinguished
        /// from a trim at frame zero.
        /// </summary>
        public string TrackId;
        #endregion

        #region Material Information
        /// <summary>
        /// Additional effect content collection
        /// </summary>
        public List<AddFilterContent> EffectIds;
        /// <summary>
        /// Color attribute information
        /// </summary>
        public EffectAttributeModel AttributeInfo;
        /// <summary>
        /// brightness
        /// </summary>
        public float Brightness;
        /// <summary>
        /// saturability
        /// </summary>
        public float Saturation;
        /// <summary>
        /// Contrast
        /// </summary>
        public float Contrast;
        /// <summary>
        /// Lut3d address
        /// </summary>
        public string LUT3D;
        /// <summary>
        /// Speed (speed doubling)
        /// </summary>
        public double Speed;
        /// <summary>
        /// Is it reversed?
        /// </summary>
        public bool Reverse;
        /// <summary>
        /// The corners clipping starting point
        /// </summary>
        public int? In;
        /// <summary>
        /// cut the end point of the corner
        /// </summary>
        public int? Out;
        /// <summary>
        /// Key frame collection
        /// </summary>
        public List<KeyFrameBaseEntity> KeyFrameBaseEntities { get; set; }
        /// <summary>
        /// Material attributes
        /// </summary>
        public MaterialModel Material;
        #endregion
    }
}

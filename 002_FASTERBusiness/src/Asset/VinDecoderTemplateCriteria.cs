using FASTER.Application.TableLookup;
using System;
using System.Data.SqlClient;
using System.Reflection;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// VinDecoderTemplateCriteria (criteria class).<br />
    /// This is a generated <see cref="VinDecoderTemplateCriteria"/> business object.
    /// </summary>
    //TT-430: Create object that returns details of a vin decode. 
    [Serializable]
    public class VinDecoderTemplateCriteria : Csla.CriteriaBase<VinDecoderTemplateCriteria>, IVinDecoderCriteria
    {
        /// <summary>
        /// Gets or sets the Asset From Template class
        /// </summary>
        static readonly Csla.PropertyInfo<AssetFromTemplate> AssetFromTemplateProperty = RegisterProperty<AssetFromTemplate>(c => c.AssetFromTemplate);
        /// <summary>
        /// Setters use LoadProperty, so assigning a value runs no business rules and does not mark
        /// the criteria dirty.
        /// </summary>
        public AssetFromTemplate AssetFromTemplate
        {
            get { return ReadProperty(AssetFromTemplateProperty); }
            set { LoadProperty(AssetFromTemplateProperty, value); }
        }


        /// <summary>
        /// Gets or sets the Make value
        /// </summary>
        static readonly Csla.PropertyInfo<TLMake> MakeProperty = RegisterProperty<TLMake>(c => c.Make);
        /// <summary>
        /// Make, model, drive train and engine are table lookup values carried to the decoder
        /// alongside the template.
        /// </summary>
        public TLMake Make
        {
            get { return ReadProperty(MakeProperty); }
            set { LoadProperty(MakeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Model value
        /// </summary>
        static readonly Csla.PropertyInfo<TLModel> ModelProperty = RegisterProperty<TLModel>(c => c.Model);
        public TLModel Model
        {
            get { return ReadProperty(ModelProperty); }
            set { LoadProperty(ModelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Drive value
        /// </summary>
        static readonly Csla.PropertyInfo<TLDriveTrain> DriveTrainProperty = RegisterProperty<TLDriveTrain>(c => c.DriveTrain);
        public TLDriveTrain DriveTrain
        {
            get { return ReadProperty(DriveTrainProperty); }
            set { LoadProperty(DriveTrainProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Engine value
        /// </summary>
        static readonly Csla.PropertyInfo<TLEngine> EngineProperty = RegisterProperty<TLEngine>(c => c.Engine);
        public TLEngine Engine
        {
            get { return ReadProperty(EngineProperty); }
            set { LoadProperty(EngineProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VinDecoderTemplateCriteria"/> class.
        /// </summary>
        public VinDecoderTemplateCriteria()
        { }
    }
}

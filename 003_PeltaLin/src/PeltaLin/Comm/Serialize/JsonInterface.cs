using System;
using System.Collections;
using System.Collections.Generic;

namespace PeltaLin.Comm.Serialize
{
	/// <summary>
	/// 유형정의 목록 인터페이스
	/// </summary>
	internal interface IDefinedTypeList
	{
        /// <summary>
        /// 특정 유형에 대한 문자열(유형명)을 반환
        /// </summary>
        /// <param name="type">유형</param>
        /// <returns>유형의 문자열</returns>
        string GetTypeString(Type type);

        /// <summary>
        /// 특정 유형에 대한 프록시 유형을 반환 
        /// </summary>
        /// <param name="type">실제 유형</param>
        /// <returns>프록시 유형</returns>
        Type GetProxyType(Type type);

        /// <summary>
        /// 유형의 이름으로 실제 유형을 반환 
        /// </summary>
        /// <param name="defaultType">원래 유형</param>
        /// <param name="typeName">유형명</param>
        /// <returns>실제 유형</returns>
		Type GetTypeFromString(Type defaultType, string typeName);

        /// <summary>
        /// 유형을 추가한다.
        /// </summary>
        /// <param name="type">추가할 유형</param>
        void AddTypes(params Type[] type);

		/// <summary>
		/// 새로운 객체 생성자를 얻음
		/// </summary>
        /// <param name="type">유형</param>
        /// <returns>객체 생성자</returns>
        IJsonObjectCreator GetObjectCreator(Type type);
	}

    internal interface IJsonArray
    {
        /// <summary>
        /// Get fills info.Values from the array and Set reads them back, so both must use the same
        /// element order.
        /// </summary>
        void GetElementValues(IJsonArrayInfo info);
        /// <summary>
        /// Gives the expected type of the element at this index in info, so elements of one array
        /// may differ in type.
        /// </summary>
        Type GetElementType(IJsonArrayInfo info, int index);
        void SetElementValues(IJsonArrayInfo info);
    }

    /// <summary>
    /// JSON 배열 정보에 대한 인터페이스.
    /// 배열을 저장할 때 객체 정보(JsonObjectInfo)는 저장하지 않습니다.
    /// </summary>
    internal interface IJsonArrayInfo : IJsonSerailizeInfo
    {
        object[] Values { get; set; }
    }

    /// <summary>
    /// 배열의 게터와 세터
    /// </summary>
    internal interface IJsonArrayProxy : IJsonArray
    {
        /// <summary>
        /// The proxy works on whatever object is assigned here, so Instance must be set before the
        /// value methods are called.
        /// </summary>
        object Instance { get; set; }
    }

    internal interface IJsonElementCreatorSupport
    {
        /// <summary>
        /// Supplies a creator chosen per element index rather than per type.
        /// </summary>
        IJsonObjectCreator GetElementCreator(int index);
    }

    internal interface IJsonFieldsWriter
    {
        /// <summary>
        /// These two calls bracket the field output for one object, so the Before call comes first
        /// and the After call follows it.
        /// </summary>
        void BeforeWriteFields(IJsonObjectInfo info);
        void AfterWriteFields(IJsonObjectInfo info);
    }

    #region Json Object : 객체에 대한 인터페이스
    /// <summary>
    /// 객체의 프로퍼티 값을 읽고 쓰는 인터페이스
    /// </summary>
    internal interface IJsonObject
    {
        void GetPropValues(IJsonObjectInfo info);
        Type GetPropType(IJsonObjectInfo info, string name);
        void SetPropValues(IJsonObjectInfo info);
    }

    /// <summary>
    /// JSON 객체 정보에 대한 인터페이스
    /// </summary>
    internal interface IJsonObjectInfo : IJsonSerailizeInfo, IEnumerable, IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Unlike GetValue, this reports whether the name exists instead of relying on a returned
        /// value.
        /// </summary>
        bool TryGetValue(string name, out object value);

        object GetValue(string name);

        /// <summary>
        /// The defaultValue argument supplies a result to use when no value is stored under the
        /// name.
        /// </summary>
        T GetValue<T>(string name, T defaultValue);

        /// <summary>
        /// 값을 추가함.
        /// </summary>
        void AddValue(string name, object value);

        /// <summary>
        /// 값을 제거함
        /// </summary>
        bool RemoveValue(string name);  // 값을 제거함.

        /// <summary>
        /// 객체 정보 타입을 반환.
        /// </summary>
        /// <param name="ownerType">소유자 유형</param>
        /// <param name="name">프로퍼티 명</param>
        /// <returns>유형</returns>
        Type GetPropType(Type ownerType, string name);

        void SetProperties(object value, params string[] ignorePropNames);
        void GetProperties(object value, params string[] ignorePropNames);
    }

    /// <summary>
    /// 객체의 게터와 세터.
    /// JSON 평션은 이 인터페이스를 통해 객체의 프로퍼티를 자유롭게 액세스 할 수 있습니다.
    /// </summary>
    internal interface IJsonObjectProxy : IJsonObject
    {
        /// <summary>
        /// The proxy works on whatever object is assigned here, so Instance must be set before the
        /// property methods are called.
        /// </summary>
        object Instance { get; set; }
    }

    internal interface IJsonPropCreatorSupport
    {
        /// <summary>
        /// Supplies a creator chosen per property name rather than per type.
        /// </summary>
        IJsonObjectCreator GetPropCreator(string name);
    }
    #endregion

    #region Json Object Creator : 객체 생성자
    /// <summary>
    /// 객체 생성자 인터페이스
    /// </summary>
    internal interface IJsonObjectCreator
    {
        /// <summary>
        ///  객체를 생성
        /// </summary>
        /// <param name="objectType">객체 유형</param>
        /// <returns>객체</returns>
        object CreateObject(Type objectType);

        /// <summary>
        /// 프로퍼티에 대한 생성자 생성. 생성자는 프로퍼티 공급자로부터 얻을 수 있음.
        /// 보다 관리하기 쉬운 방법을 제공하기 위해 JSON 라이브러리 사용자는 사용자 정의 생성자를 사용할 수 있음.
        /// </summary>
        /// <param name="propName">프로퍼티 명</param>
        /// <param name="propCreator">생성자 객체</param>
        void GetPropertyCreator(string propName, ref IJsonObjectCreator propCreator, ref Type propType);

        /// <summary>
        /// 배열 구성요소 생성
        /// </summary>
        /// <param name="arrayType">유형</param>
        /// <returns>배열</returns>
        IJsonArray CreateArray(Type arrayType);

        /// <summary>
        /// Both ref arguments carry the caller's current creator and element type in; an
        /// implementation may keep them or replace either one.
        /// </summary>
        void GetElementCreator(int index, ref IJsonObjectCreator elemCreator, ref Type elemType);
    }
    #endregion

    /// <summary>
    /// Json serialization 정보
    /// </summary>
    internal interface IJsonSerailizeInfo
    {
        #region Properties

        /// <summary>
        /// 부모 객체
        /// </summary>
        object Parent { get; }

        /// <summary>
        /// 객체 정보에 임시로 저장해둘 객체
        /// 시리얼라이즈 끝나면 초기화 됨.
        /// </summary>
        object State { get; set; }

        /// <summary>
        /// 객체 정보에 임시로 저장해둘 객체
        /// 시리얼라이즈 끝나면 초기화 됨.
        /// </summary>
        object this[string stateName] { get; set; }

        #endregion
    }

    /// <summary>
    /// Each member is a single bit, so options combine with bitwise OR and Default (zero) sets
    /// none.
    /// </summary>
    [Flags]
	internal enum JsonSerializeFlag
	{
		Default			    = 0x0,
		WriteClassType		= 0x1,
		WriteValueType		= 0x2,
        IgnoreQuoteName     = 0x4,
        UseIndent           = 0x8,
        /// <summary>
        /// Any new option needs the next unused bit (0x20) so it does not overlap existing ones.
        /// </summary>
        EscapeSpecialChar   = 0x10,
    }
}

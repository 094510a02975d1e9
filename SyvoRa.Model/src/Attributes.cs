/*
 * Defines three attributes that may only be placed on fields, which includes enum members, each
 * storing one value given at construction: a ChatType, a MessageType or an OperatorMappings. The
 * value is readonly and exposed through a get-only property, so it is read back by reflection from
 * the tagged member.
 */
using System;

namespace SyvoRa.Model
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ChatTypeAttribute : Attribute
    {
        /// <summary>
        /// Readonly, so the tag cannot change after the attribute is built.
        /// </summary>
        private readonly ChatType _chatType;
        public ChatTypeAttribute(ChatType chatType)
        {
            _chatType = chatType;
        }

        public ChatType ChatType
        {
            get { return _chatType; }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MessageTypeAttribute : Attribute
    {
        private readonly MessageType _messageType;
        public MessageTypeAttribute(MessageType messageType)
        {
            _messageType = messageType;
        }

        public MessageType MessageType
        {
            get { return _messageType; }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class OperatorsAttribute : Attribute
    {
        private readonly OperatorMappings _allowedOperators;

        public OperatorsAttribute(OperatorMappings allowedOperators)
        {
            _allowedOperators = allowedOperators;
        }

        public OperatorMappings AllowedOperators
        {
            get
            {
                return _allowedOperators;
            }
        }
    }
}
